using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using AuthServer.Proxy;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.Base.Signature;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Sign-off checkbox with a "signed by" label. If the current user has full access under both
    /// PermissionAutoSign and PermissionCanSign, it is checked and locked. Otherwise a click opens
    /// the SignatureVerification dialog.
    /// </summary>
    public class SignatureControl : MirroredUserControl, IComponents
    {
        private string mText = "";
        

        private string mPermissionsAutoSign;
        private string mPermissionsCanSign;
        private string mWebServiceMethod;

        public event EventHandler SignatureVerifiedChanged;

        private SignatureVerification signatureVerification;
        public string OriginalUser;
        public string OriginalPassword;
        public AccessToken SignatureToken = null;
        public decimal OriginalPersonKey;


        public string SignatureUser = null;
        public string SignaturePassword;
        public decimal SignaturePersonKey = 0;

        public string SignatureFullName;

        public decimal SignatureResourceIDKey = 0;

        private string mParentFormName = string.Empty;

        private ContextAwareCheckBox chkSign;

        public bool SignatureVerfied = false;
        public bool SignatureAuto = false;
        private Label lblSigned;
        private bool chkState = false;
        
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public SignatureControl()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
            InitSignatureControlFields();
        }

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="aParentFormName"></param>
        public SignatureControl(string aParentFormName)
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
            InitSignatureControlFields();
            // Set after the permission check, which does not use the form name.
            mParentFormName = aParentFormName;            
        }

        private void InitSignatureControlFields()
        {
            // Skipped in the designer, where there is no logged-on user context.
            if (!DesignTime.Check)
            {
                // The logged-on credentials at construction. changeNetworkCredentials compares
                // against these to tell the original user from the signer.
                OriginalUser = UserContext.getInstance().userID;
                OriginalPassword = UserContext.getInstance().password;
                OriginalPersonKey = UserContext.getInstance().userPersonKey;

                CheckPermissions();
            }
        }
        #endregion


        #region Properties
        public string ParentFormName
        {
            get { return mParentFormName; }
        }

        /// <summary>
        /// Display Text Property
        /// </summary>
        [Browsable(true), Category("RIS")]
        public string DisplayText
        {
            // chkSign is created in InitializeComponent, so this setter works only after
            // construction.
            set { mText = value; chkSign.DisplayText = value; }
            get { return mText; }
        }

        /// <summary>
        /// Permission String for Auto Sign 
        /// </summary>
        [Browsable(true), Category("RIS")]
        public string PermissionAutoSign
        {
            get { return mPermissionsAutoSign; }
            set 
            { 
                mPermissionsAutoSign = value; 
                // Each permission setter rechecks at once. Until both strings are assigned, the
                // check runs with the other still null, so the result is settled only after both
                // are set and again at Load.
                CheckPermissions();
            }
        }

        /// <summary>
        /// Checks the permissions
        /// </summary>
        private void CheckPermissions()
        {
            if (!DesignTime.Check)
            {
                // Both permissions must be FullAccess. Either one short gives the manual path.
                if (AuthorizationManager.GetAuthLevelCurrentUser(mPermissionsAutoSign) == AuthLevelEnum.FullAccess
                    && AuthorizationManager.GetAuthLevelCurrentUser(mPermissionsCanSign) == AuthLevelEnum.FullAccess)
                {
                    chkSign.Checked = true;
                    // Disabled so an auto-signed box cannot be unchecked by the user.
                    chkSign.Enabled = false;
                    SignatureVerfied = true;
                    SignatureAuto = true;
                    // let all interested know...
                    if (null != SignatureVerifiedChanged)
                    {
                        // Only the auto path raises the event here, with null sender and args. The
                        // else branch resets state without notifying anyone.
                        SignatureVerifiedChanged(null, null);
                    }
                }
                else
                {
                    // This also clears a signature set by ForceCheckedOnLoad or by the dialog.
                    // Because Load reruns this check, call ForceCheckedOnLoad after Load.
                    chkSign.Checked = false;
                    chkSign.Enabled = true;
                    SignatureVerfied = false;
                    SignatureAuto = false;
                }
            }               
        }

        /// <summary>
        /// Permission String for Can Sign 
        /// </summary>
        [Browsable(true), Category("RIS")]
        public string PermissionCanSign
        {
            get { return mPermissionsCanSign; }
            set { mPermissionsCanSign = value; CheckPermissions(); }
        }

        /// <summary>
        /// The Web service method to run
        /// </summary>
        [Browsable(true), Category("RIS")]
        public string WebServiceMethod
        {
            get { return mWebServiceMethod; }
            set { mWebServiceMethod = value; }
        }

        /// <summary>
        /// Used to check the signature's checkbox if signed by current user after form load
        /// </summary>
        /// <param name="aDSC"></param>
        public void ForceCheckedOnLoad(DataSetContainer aDSC)
        {
            //Force check the SIGNED checkbox if the sign by resource id matches the current resource id of the logged on user
            if (!aDSC.orderDetail.ORDERS[0].IsSIGNED_BY_RESOURCE_ID_KEYNull())
            {
                // Reads only the first order row, which must exist. It applies only when the
                // stored signer is the logged-on resource.
                if (aDSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY == UserContext.getInstance().resourceID_key)
                {
                    chkSign.Checked = true;
                    // chkState stays false while SignatureVerfied is true, so the next click
                    // offers to unsign instead of reopening verification.
                    chkState = false;
                    SignatureVerfied = true;
                    SignatureResourceIDKey = UserContext.getInstance().resourceID_key;
                    SignaturePersonKey = UserContext.getInstance().userPersonKey;
                    SignatureUser = UserContext.getInstance().userID;                    
                    // The signer is the logged-on user, so changeNetworkCredentials will see no
                    // change of user.
                    SignaturePassword = UserContext.getInstance().password;
                }            
            }
        }


        #endregion
        
        #region Event Handler(s)
        /// <summary>
        /// Load Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignatureControl_Load(object sender, EventArgs e)
        {
            // Runs again here because designer-set permission properties are assigned after
            // construction.
            CheckPermissions();

            //If the option is set to mirror the GUI for RTL then mirror the primary container...
            if (!DesignTime.Check && UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                MirrorSubContainers();
            }
        }

        /// <summary>
        /// Retrieves the primary container with all the UI elements in it, adds it to a list as well as the actual user control,
        /// and runs the list through the mirror helper.
        /// </summary>
        private void MirrorSubContainers()
        {
            // get pnl's
            ArrayList mirrorList = ControlHelper.GetControlsByType(this, typeof(Panel));
            // add gb's to list
            mirrorList.AddRange(ControlHelper.GetControlsByType(this, typeof(GroupBox)));
            // add the user control
            mirrorList.Add(this);

            MirrorHelper.MirrorContainerList(mirrorList);
        }

        private void SignatureVerificationPassed(object sender, EventArgs e)
        {
            chkSign.Checked = true;
            chkState = true;
            SignatureVerfied = true;
            string s = GUIIntercept.ApplyTranslation("Signed by: {0} {1}");
            // SignatureFullName must already be filled when the dialog reports success. The date
            // is today's short date, not the time of signing.
            lblSigned.Text = String.Format(s, SignatureFullName, DateTime.Now.ToShortDateString());

            if (null != SignatureVerifiedChanged)
            {
                SignatureVerifiedChanged(sender, e);
            }
        }

        public void launchSignatureVerification()
        {
            signatureVerification = new SignatureVerification(this);
            signatureVerification.RegisterEvent("SignatureVerified", new EventHandler(this.SignatureVerificationPassed));

            signatureVerification.StartPosition = FormStartPosition.Manual;

            // A location of (0,0) is taken as unplaced and the dialog is centred. Otherwise the
            // dialog sits above the control, right edges aligned. For example, a control at screen
            // (100,400) with width 365 and a 300x200 dialog puts the dialog at (165,200).
            if (Location != new Point(0, 0))
            {
                // Location is in parent coordinates, so the parent converts it to screen
                // coordinates.
                Point parentPoint = this.Parent.PointToScreen(this.Location);
                signatureVerification.Location = new Point(parentPoint.X + this.Width - (signatureVerification.Width),
                                         parentPoint.Y - (signatureVerification.Height));
            }
            else
                signatureVerification.StartPosition = FormStartPosition.CenterScreen;

            // Modal. The dialog is disposed only after it closes.
            signatureVerification.ShowDialog(this.Parent);
            // Mono disables the forms behind a modal dialog, so the box dropped the check that
            // SignatureVerificationPassed gave it while the dialog was open.
            chkSign.Checked = SignatureVerfied;

            if (signatureVerification != null) signatureVerification.Dispose();
        }

        /// <summary>
        /// Swaps out network credentials when user logs in and meets security criteria to access other user
        /// permissions or flags dirty for a save.
        /// </summary>
        /// <param name="mUser"></param>
        /// <param name="mPass"></param>
        public void changeNetworkCredentials(string mUser, string mPass)
        {
            // The outer test ignores case and passes when SignatureUser is null. The inner tests
            // compare exactly, so a name differing only in case changes nothing.
            if (OriginalUser.ToUpper() != SignatureUser?.ToUpper() && mUser != null)
            {
                if (mUser == OriginalUser)
                {
                    RISDataStore.getInstance().mIsSignatureUser = false;
                    // Back to the original user: SignatureToken must be non-null, and its value is
                    // overwritten from the data store's signature token.
                    SignatureToken._AccessToken = RISDataStore.getInstance().mSignatureUserToken._AccessToken;
                }
                else if (mUser == SignatureUser)
                {
                    RISDataStore.getInstance().mIsSignatureUser = true;
                    // Stores the same token object, not a copy, so later changes to SignatureToken
                    // are seen through the data store.
                    RISDataStore.getInstance().mSignatureUserToken = SignatureToken;
                }
            }
        }
        #endregion

        #region Checkbox Handlers
        /// <summary>
        /// Don't let the user check the chkbox, unless forced.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSign_CheckedChanged(object sender, EventArgs e)
        {
            // Prevent checking during edit
            if (false == chkSign.Checked)
            {
                // Only unchecking clears chkState. Checking from code leaves it as it was.
                chkState = false;
            }
        }

        /// <summary>
        ///  Don't let the user signature without signature verification, but let it be auto signed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSign_Click(object sender, EventArgs e)
        {
            //Verify signature, start login dialog box
            if (false == chkState && false == SignatureVerfied)
            {
                // Unverified: the box is forced back and listeners hear "unsigned" before the
                // dialog opens. It becomes checked only in SignatureVerificationPassed.
                chkSign.Checked = false;
                SignatureVerfied = false;
                if (null != SignatureVerifiedChanged)
                {
                    SignatureVerifiedChanged(sender, e);
                }

                launchSignatureVerification();
            }
            else if (false == chkState && true == SignatureVerfied)
            {
                // Verified but not by this session's dialog, as after ForceCheckedOnLoad. Ask
                // before removing the signature.
                if (MessageBoxCS.Show("Set to unsigned status?", "Unsigned Status", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    chkSign.Checked = false;
                    lblSigned.Text = "";
                    SignatureVerfied = false;
                    if (null != SignatureVerifiedChanged)
                    {
                        SignatureVerifiedChanged(sender, e);
                    }
                }
                else
                {
                    // Cancel restores the check so state matches SignatureVerfied.
                    chkSign.Checked = true; // nothing changes
                }
            }
        }


        /// <summary>
        /// Forced to display at Load, this will display a fun and informative statement.
        /// </summary>
        /// <param name="SignDate"></param>
        /// <param name="resourceIDKey"></param>
        public void MarkAsSignedOnLoad(string SignDate, decimal resourceIDKey)
        {
            string s = GUIIntercept.ApplyTranslation("Signed by: {0} {1}");

            // SignDate is shown as passed in, not reformatted.
            lblSigned.Text = String.Format(s, GetFullName(resourceIDKey), SignDate);
        }

        /// <summary>
        /// Gets the resource iDK from the user person.
        /// </summary>
        /// <param name="resourceIDKey"></param>
        /// <returns></returns>
        private string GetFullName(decimal resourceIDKey)
        {
            string fullName = "";

            PersonResource dsPerson = new PersonResource();
            // The new instance serves only to supply DataSetName and is replaced by the cached
            // lookup table.
            dsPerson = (PersonResource)RISDataStore.getInstance().getLookupTable(dsPerson.DataSetName);

            // resourceIDKey must exist in RESOURCE_ID and have a PERSON row, or this dereference
            // throws.
            PersonResource.PERSONRow pr = dsPerson.RESOURCE_ID.FindByRESOURCE_ID_KEY(resourceIDKey).PERSONRow;

            fullName = pr.FIRST_NAME + " " + pr.LAST_NAME;
            return fullName;
        }
        #endregion

        /// <summary>
        /// Exposes the designer container for IComponents.
        /// </summary>
        public System.ComponentModel.IContainer Components
        {
            get { return components; }
        }

        /// <summary>
        /// Auto sized, the control only grows (its AutoSizeMode): Mono's layout, which counts no
        /// child anchored right, would otherwise shrink it to nothing.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);
            return new Size(Math.Max(size.Width, Width), Math.Max(size.Height, Height));
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
         
        #region Component Designer generated code

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkSign = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareCheckBox();
            this.lblSigned = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkSign
            // 
            this.chkSign.AccessibleName = "";
            this.chkSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSign.AutoSize = true;
            this.chkSign.Location = new System.Drawing.Point(291, 3);
            this.chkSign.Name = "chkSign";
            this.chkSign.Size = new System.Drawing.Size(71, 17);
            this.chkSign.TabIndex = 0;
            this.chkSign.Text = "Signature";
            this.chkSign.Click += new System.EventHandler(this.chkSign_Click);
            this.chkSign.CheckedChanged += new System.EventHandler(this.chkSign_CheckedChanged);
            // 
            // lblSigned
            // 
            this.lblSigned.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSigned.AutoSize = true;
            this.lblSigned.Location = new System.Drawing.Point(3, 4);
            this.lblSigned.Name = "lblSigned";
            this.lblSigned.Size = new System.Drawing.Size(0, 13);
            this.lblSigned.TabIndex = 1;
            // 
            // SignatureControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.lblSigned);
            this.Controls.Add(this.chkSign);
            this.Name = "SignatureControl";
            this.Size = new System.Drawing.Size(365, 23);
            this.Load += new System.EventHandler(this.SignatureControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
