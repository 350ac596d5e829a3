/*
 * Shows a modal dialog where the user picks a reason from a list and can type a comment for a
 * status change. The abstract base builds the shared controls and shows the patient name and
 * accession number. It turns on the comment box and OK button once a reason is selected. On OK it
 * stores the chosen key in SelectedReason and the text in Comment, then closes with
 * DialogResult.OK. Each subclass loads a lookup table in its constructor, calls setReasons to fill
 * the list with CustomKeyValuePair items, and overrides the text-changed handler to keep the
 * "used/limit" counter current. The preview subclass also wraps the comment in a template with the
 * reason name and an SPS or PPS identifier, and lowers the typing limit so the wrapped text fits
 * within CommentMaxLength.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    /// <summary>
    /// Abstract base form that owns all shared controls and the selection and OK logic; subclasses
    /// supply the reasons and the counter behaviour through the virtual hooks.
    /// </summary>
    public abstract class StatusReasonDialogBase : RISForm
    {
        #region Controls
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label lblPatient;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox rtbComments;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkApplyToAll;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;
        private System.Windows.Forms.Label lblCharLeft;
        #endregion

        #region Public Properties
        /// <summary>
        /// Read by the Load handler, so values set before the form is shown appear in the header
        /// and the apply-to-all caption.
        /// </summary>
        public string FullName = "";
        public string AccessionNumber = "";
        public int RemainingCount = 0;

        /// <summary>
        /// Stays null until OK is clicked with a nonzero reason key, so callers should read it only
        /// after DialogResult.OK.
        /// </summary>
        public decimal? SelectedReason
        {
            get { return mSelectedReason; }
            set { mSelectedReason = value; }
        }
        /// <summary>
        /// Set on each OK click; the base stores the raw typed text, and the preview subclass then
        /// replaces it with the formatted preview.
        /// </summary>
        public string Comment
        {
            get { return mComment; }
            set
            {
                mComment = value; 
            }
        }
        /// <summary>
        /// Total character budget for the comment; null or negative hides the counter in Load,
        /// while the subclass handlers call .Value and rely on the parameterized constructor having
        /// set it.
        /// </summary>
        public int? CommentMaxLength
        {
            get { return mCommentMaxLength; }
            set { mCommentMaxLength = value; }
        }
        /// <summary>
        /// This and the following members expose private designer controls so subclasses can read
        /// and update them.
        /// </summary>
        public string LblCharLeft
        {
            get { return lblCharLeft.Text; }
            set { lblCharLeft.Text = value; }
        }
        public System.Drawing.Color LblCharLeftForeColor
        {
            get { return lblCharLeft.ForeColor; }
            set { lblCharLeft.ForeColor = value; }
        }
        public int RtbCommentsTextLength => rtbComments.TextLength;
        public bool hasReasonList => listBox1.Items.Count > 0;
        /// <summary>
        /// Text of the selected item, which the list box takes from CustomKeyValuePair.ToString, so
        /// it is the reason name.
        /// </summary>
        public string ListBox1Text => listBox1.Text;
        public string CommentsText
        {
            get { return rtbComments.Text; }
            set { rtbComments.Text = value; }
        }
        /// <summary>
        /// Characters the user may type into the comment box, as opposed to CommentMaxLength, which
        /// is the overall budget the preview subclass derives this from.
        /// </summary>
        public int GetSetCommentsMaxLength
        {
            get { return rtbComments.MaxLength; }
            set { rtbComments.MaxLength = value; }
        }
        #endregion

        #region Private Variables
        private decimal? mSelectedReason = null;
        private string mComment = "";
        private int? mCommentMaxLength = null;
        /// <summary>
        /// Field initializers run before the constructor body, so this translated placeholder is
        /// ready for the fallbacks below.
        /// </summary>
        private string NOT_AVAILABLE = GUIIntercept.ApplyTranslation("Not Available");
        #endregion

        #region Static Variables
        /// <summary>
        /// Shared by every dialog class here; each debug call is guarded by IsDebugEnabled so the
        /// message is only formatted when it will be written.
        /// </summary>
        public static readonly log4net.ILog statusReasonDialogLogger = LogManager.GetCachedLogger("r2ui.statusReasonDialog");
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructors
        public StatusReasonDialogBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// statusKey is not used here; subclass constructors pass it to setReasons after this body
        /// returns, so the list is still empty at this point. OK and the comment box stay disabled
        /// until a reason is selected.
        /// </summary>
        public StatusReasonDialogBase(decimal statusKey, int commentMaxLength, DataWindowViewers.RISContext aContext, int RemainingCount = 0)
        {
            InitializeComponent();
            FullName = string.IsNullOrEmpty(aContext.PatientFullName) ? NOT_AVAILABLE : aContext.PatientFullName;
            AccessionNumber = string.IsNullOrEmpty(aContext.AccessionNumber.ToString()) ? NOT_AVAILABLE : aContext.AccessionNumber.ToString();
            this.RemainingCount = RemainingCount;
            CommentMaxLength = commentMaxLength;
            btnOK.Enabled = false;
            rtbComments.Enabled = false;

            if (statusReasonDialogLogger.IsDebugEnabled)
                statusReasonDialogLogger.Debug(String.Format("StatusReasonDialogBase, Full name: {0}, Accession Number: {1} ",
                                                    FullName,
                                                    AccessionNumber));
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clears all items from the list box.
        /// </summary>
        public void clearListBox()
        {
            listBox1.Items.Clear();
        }

        /// <summary>
        /// Adds a key value pair to the reason list box.
        /// </summary>
        public void addToListBox(CustomKeyValuePair pair)
        {
            listBox1.Items.Add(pair);
        }

        /// <summary>
        /// Enables the ok button when the user selects a listbox item.
        /// </summary>
        public virtual void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The comment box is enabled on any selection change, even with index -1, while OK
            // needs a real selection; nothing here disables OK again.
            rtbComments.Enabled = true;
            if (listBox1.SelectedIndex >= 0)
            {
                btnOK.Enabled = true;
            }
        }

        /// <summary>
        /// No-op hook that subclass constructors call to fill the list for the given status.
        /// </summary>
        public virtual void setReasons(decimal statusKey)
        {

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Unsubscribes itself first, so the form is registered once even though Layout fires many
        /// times; registration is skipped in the designer.
        /// </summary>
        private void StatusResonDialogSimple_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= StatusResonDialogSimple_Layout;
                if (!DesignTime.Check)
                {
                    AuthorizationManager.Register(form);
                }
            }
        }

        private void StatusResonDialogSimple_Load(object sender, EventArgs e)
        {
            // The designer captions are format templates, so the translated text must keep the {0}
            // and {1} placeholders for the values to be inserted.
            lblPatient.Text = string.Format(GUIIntercept.ApplyTranslation(lblPatient.Text), FullName, AccessionNumber);
            chkApplyToAll.Text = string.Format(GUIIntercept.ApplyTranslation(chkApplyToAll.Text), RemainingCount.ToString());

            // For example, a limit of 250 sets MaxLength to 250 and shows "0/250"; null or -1
            // hides the counter and leaves the designer default of 500.
            if (CommentMaxLength.HasValue && CommentMaxLength.Value > -1)
            {
                rtbComments.MaxLength = CommentMaxLength.Value;
                lblCharLeft.Text = string.Format("{0}/{1}",rtbComments.TextLength, CommentMaxLength.Value);
            }
            else
            {
                lblCharLeft.Visible = false;
            }

        }

        /// <summary>
        /// Empty hook, wired to TextChanged in InitializeComponent; subclasses override it to
        /// update the counter.
        /// </summary>
        protected virtual void rtbComments_TextChanged(object sender, EventArgs e)
        {

        }

        public virtual void btnOK_Click(object sender, EventArgs e)
        {
            // The comment is captured before the key check, so it is updated even when the dialog
            // stays open.
            Comment = rtbComments.Text;
            decimal reasonKey;
            reasonKey = default(decimal);
            // Items come only from addToListBox, so each is a CustomKeyValuePair; OK is enabled
            // only after a selection exists.
            reasonKey = ((CustomKeyValuePair)listBox1.SelectedItem).GetKey();
            // A key of 0 counts as no reason: the error is shown, the dialog stays open and
            // SelectedReason keeps its previous value.
            if (reasonKey != 0)
            {
                SelectedReason = reasonKey;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBoxCS.Show("A Reason Code is required", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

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
        /// Designer layout. The virtual handlers are wired here, so subclass overrides receive the
        /// events. MaxLength 500 and the "0/500" caption are defaults that Load replaces. Cancel
        /// closes the modal dialog through its DialogResult without a handler.
        /// </summary>
        public void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.lblPatient = new System.Windows.Forms.Label();
            this.lblComment = new System.Windows.Forms.Label();
            this.rtbComments = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkApplyToAll = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.lblCharLeft = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.StatusChange.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Reason";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(12, 51);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(433, 134);
            this.listBox1.TabIndex = 4;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // lblPatient
            // 
            this.lblPatient.AccessibleName = "UI.StatusChange.OpenForm";
            this.lblPatient.AutoSize = true;
            this.lblPatient.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPatient.Location = new System.Drawing.Point(12, 9);
            this.lblPatient.Name = "lblPatient";
            this.lblPatient.Size = new System.Drawing.Size(148, 13);
            this.lblPatient.TabIndex = 8;
            this.lblPatient.Text = "Patient: {0} - Accession #: {1}";
            // 
            // lblComment
            // 
            this.lblComment.AccessibleName = "UI.StatusChange.OpenForm";
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComment.Location = new System.Drawing.Point(12, 188);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(58, 13);
            this.lblComment.TabIndex = 2;
            this.lblComment.Text = "Comment";
            // 
            // rtbComments
            // 
            this.rtbComments.AcceptsReturn = true;
            this.rtbComments.Location = new System.Drawing.Point(12, 204);
            this.rtbComments.MaxLength = 500;
            this.rtbComments.Multiline = true;
            this.rtbComments.Name = "rtbComments";
            this.rtbComments.Size = new System.Drawing.Size(433, 118);
            this.rtbComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.rtbComments.TabIndex = 7;
            this.rtbComments.TextChanged += new System.EventHandler(this.rtbComments_TextChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkApplyToAll);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 346);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(459, 29);
            this.panel1.TabIndex = 17;
            // 
            // chkApplyToAll
            // 
            this.chkApplyToAll.AutoSize = true;
            this.chkApplyToAll.Location = new System.Drawing.Point(98, 7);
            this.chkApplyToAll.Name = "chkApplyToAll";
            this.chkApplyToAll.Size = new System.Drawing.Size(185, 17);
            this.chkApplyToAll.TabIndex = 3;
            this.chkApplyToAll.Text = "Use this reason for remaining ({0})";
            this.chkApplyToAll.UseVisualStyleBackColor = true;
            this.chkApplyToAll.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(380, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.StatusChange.Buttons.OK";
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(300, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ultraPanel1
            // 
            // 
            // ultraPanel1.ClientArea
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.lblCharLeft);
            this.ultraPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraPanel1.Location = new System.Drawing.Point(0, 328);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size(459, 18);
            this.ultraPanel1.TabIndex = 18;
            // 
            // lblCharLeft
            // 
            this.lblCharLeft.AutoSize = true;
            this.lblCharLeft.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCharLeft.Location = new System.Drawing.Point(423, 0);
            this.lblCharLeft.Name = "lblCharLeft";
            this.lblCharLeft.Size = new System.Drawing.Size(36, 13);
            this.lblCharLeft.TabIndex = 4;
            this.lblCharLeft.Text = "0/500";
            this.lblCharLeft.TextAlign = ContentAlignment.MiddleRight;
            // 
            // StatusReasonDialogBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 375);
            this.Controls.Add(this.ultraPanel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rtbComments);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblPatient);
            this.Name = "StatusReasonDialogBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter Reason";
            this.Load += new System.EventHandler(this.StatusResonDialogSimple_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.StatusResonDialogSimple_Layout);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ultraPanel1.ClientArea.ResumeLayout(false);
            this.ultraPanel1.ClientArea.PerformLayout();
            this.ultraPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    /// <summary>
    /// List item pairing a reason key with the name the list box displays.
    /// </summary>
    public class CustomKeyValuePair
    {
        private decimal mKey;
        private string mName;

        public decimal MyKey { get => mKey; set => mKey = value; }
        public string MyName { get => mName; set => mName = value; }

        public CustomKeyValuePair(decimal aKey, string aName)
        {
            MyKey = aKey;
            MyName = aName;
        }
        /// <summary>
        /// The list box displays this value, and ListBox1Text and the preview template read it
        /// back.
        /// </summary>
        public override string ToString()
        {
            return this.MyName;
        }
        /// <summary>
        /// Used by the base OK handler to read the selected reason key.
        /// </summary>
        internal decimal GetKey()
        {
            return MyKey;
        }
    }

    /// <summary>
    /// Reason dialog backed by the order justification reason table, with a plain "used/limit"
    /// counter.
    /// </summary>
    public class StatusReasonDialogForJustification : StatusReasonDialogIntermediate
    {
        /// <summary>
        /// Filled by loadLookupTable in the constructor before setReasons filters it.
        /// </summary>
        private OrderJustificationReason dsOrderJustificationReason = new OrderJustificationReason();
        #region global variables
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// The base constructor runs first, so the controls exist before the table is loaded and
        /// the list is filled.
        /// </summary>
        public StatusReasonDialogForJustification(decimal statusKey, int commentMaxLength, DataWindowViewers.RISContext aContext, int RemainingCount = 0)
            : base(statusKey, commentMaxLength, aContext, RemainingCount)
        {
            RISDataStore.getInstance().loadLookupTable(dsOrderJustificationReason);
            setReasons(statusKey);
        }


        #region Public Methods

        /// <summary>
        /// Enables the ok button when the user selects a listbox item.
        /// </summary>
        public override void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.listBox1_SelectedIndexChanged(sender, e);
        }

        public override void setReasons(decimal justificationStatusKey)
        {
            if(statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("setReasons, Reason status key: {0}", justificationStatusKey));
            // For a key of 3, the filter becomes "<column> = 3 and ACTIVE='Y'", which keeps only
            // active reasons for that status.
            string column = dsOrderJustificationReason.ORDER_JUSTIFICATION_REASON.JUSTIFICATION_STATUS_KEYColumn.ColumnName;

            OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow[] rowArray =
                (OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow[])dsOrderJustificationReason.ORDER_JUSTIFICATION_REASON.Select(column + " = " + justificationStatusKey + " and ACTIVE='Y'");

            // Add each row of the status_reason table that matches the selected status.
            List<CustomKeyValuePair> reasons = new List<CustomKeyValuePair>();

            // The list is cleared unconditionally, so a status with no matching rows leaves it
            // empty and hasReasonList false.
            clearListBox();
            if (rowArray.Length != 0)
            {
                foreach (OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow row in rowArray)
                {
                    if (statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("setReasons, Reason: {0} was added to list",
                                                                                            row.REASON_DESCRIPTION));
                    reasons.Add(new CustomKeyValuePair(row.JUSTIFICATION_REASON_KEY, row.REASON_DESCRIPTION));
                }
                foreach (CustomKeyValuePair reason in reasons)
                {
                    addToListBox(reason);
                }
            }
        }
        #endregion

        #region Private Methods

        protected override void rtbComments_TextChanged(object sender, EventArgs e)
        {
            // For example, with a limit of 500 and 481 typed characters, the counter shows
            // "481/500" and turns red because only 19 remain; at 480 exactly 20 remain and it
            // keeps the normal colour.
            LblCharLeft = string.Format("{0}/{1}",RtbCommentsTextLength, CommentMaxLength.Value);
            if (CommentMaxLength.Value - RtbCommentsTextLength < 20)
            {
                LblCharLeftForeColor = Color.Red;
            }
            else
            {
                LblCharLeftForeColor = StyleManager.SE_Label_ForeColor;
            }
        }
        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 375);
            this.Name = "StatusReasonDialogForJustification";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Pass-through layer between the base and the two concrete dialogs, forwarding both
    /// constructors.
    /// </summary>
    public class StatusReasonDialogIntermediate : StatusReasonDialogBase
    {
        private System.ComponentModel.IContainer components = null;

        public StatusReasonDialogIntermediate() : base() { }

        public StatusReasonDialogIntermediate(decimal statusKey, int commentMaxLength, DataWindowViewers.RISContext aContext, int RemainingCount = 0)
            : base(statusKey, commentMaxLength, aContext, RemainingCount) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "StatusReasonDialogIntermediate";
        }
    }

    /// <summary>
    /// Reason dialog backed by the status reason table; it shows a read-only preview of the final
    /// comment, and that preview is what the caller receives in Comment.
    /// </summary>
    public class StatusReasonDialogWithPreview : StatusReasonDialogIntermediate
    {
        private TextBox previewComment;
        private Label lblPreviewComment;
        private StatusReason dsStatusReason = new StatusReason();
        /// <summary>
        /// Set by setReasons from the status TYPE; "SPS" or "PPS" selects which identifier
        /// SetCommentsString appends.
        /// </summary>
        public String LevelOfRequest = "";
        public string statusChangesTo = "";
        /// <summary>
        /// The last string built by SetCommentsString, kept for callers.
        /// </summary>
        public string remarksForRequest = "";
        public string spsCode = "";
        public string ppsCode = "";
        
        #region global variables
        private System.ComponentModel.IContainer components = null;

        #endregion

        public StatusReasonDialogWithPreview(decimal statusKey, int commentMaxLength, DataWindowViewers.RISContext acontext, int RemainingCount = 0)
            : base(statusKey, commentMaxLength, acontext, RemainingCount)
        {

            // An empty string or "0" here makes SetCommentsString fall back to the template
            // without an identifier.
            spsCode = acontext.SPSID.ToString();
            ppsCode = acontext.PPSKEY.ToString();

            // Runs after the base layout, adding the preview box and its label and enlarging the
            // form; the overridden handlers use previewComment, so it must exist before the user
            // interacts.
            InitializeComponent();
            RISDataStore.getInstance().loadLookupTable(dsStatusReason);
            setReasons(statusKey);
            if (statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("Status Reason Dialog constructor, Status key: {0}, Order key: {1}, SPS key: {2}, PPS key: {3}", statusKey, acontext.OrderID, acontext.SPSID, acontext.PPSKEY));
        }

        #region Public Methods

        /// <summary>
        /// Enables the ok button when the user selects a listbox item.
        /// </summary>
        public override void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.listBox1_SelectedIndexChanged(sender, e);
            // The reason name is part of the preview, so the preview is rebuilt when the selection
            // changes, not only when the text changes.
            string newComments = SetCommentsString(CommentsText);
            previewComment.Text = newComments;
            LblCharLeft = string.Format("{0}/{1}",previewComment.TextLength, CommentMaxLength);
            // The typing limit is the budget minus the template overhead. For example, a budget of
            // 500 with a 50-character comment and a 90-character preview gives an overhead of 40
            // and a limit of 460.
            GetSetCommentsMaxLength = CommentMaxLength.Value - (previewComment.TextLength - RtbCommentsTextLength);
            // Lowering MaxLength does not cut text that is already in a TextBox, so the excess is
            // removed here; the change raises TextChanged, which rebuilds the preview.
            if (RtbCommentsTextLength > GetSetCommentsMaxLength)
            {
                CommentsText = CommentsText.Remove(GetSetCommentsMaxLength);
                MessageBoxCS.Show("The comment was too long. We removed some characters from the end");
            }
            if (statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("listBox1_SelectedIndexChanged, Preview Comment: {0}", previewComment.Text));
        }

        public override void setReasons(decimal statusKey)
        {
            if (statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("setReasons, Reason status key: {0}", statusKey));
            // Same active-row filter as the justification dialog, applied to the status-to-reason
            // link table.
            string column = dsStatusReason.STATUS_X_STATUS_REASON.STATUS_KEYColumn.ColumnName;

            StatusReason.STATUS_X_STATUS_REASONRow[] rowArray =
                (StatusReason.STATUS_X_STATUS_REASONRow[])dsStatusReason.STATUS_X_STATUS_REASON.Select(column + " = " + statusKey + " and ACTIVE='Y'");

            //determine the type (LEVEL_OF_REQUEST) of the new status selected len (has SPS or PPS?)
            Status statusLOR = new Status();
            // The Status table comes from the data store cache; if no row matches, LevelOfRequest
            // keeps its earlier value (initially empty) and the plain template is used.
            statusLOR = (Status)RISDataStore.getInstance().getLookupTable(statusLOR.DataSetName); ;
            Status.STATUSRow statLOR = statusLOR.STATUS.FindBySTATUS_KEY(statusKey);
            if (statLOR != null)
            {
                LevelOfRequest = statLOR.TYPE.ToString();
                statusChangesTo = statLOR.DESCRIPTION;
            }

            // Add each row of the status_reason table that matches the selected status.
            List<CustomKeyValuePair> reasons = new List<CustomKeyValuePair>();
            // The list is cleared only when matches exist, so a status with no link rows keeps the
            // previous items.
            if (rowArray.Length != 0)
            {
                clearListBox();
                foreach (StatusReason.STATUS_X_STATUS_REASONRow row in rowArray)
                {
                    // The linked reason row must be active too, so a reason is listed only when
                    // both the link and the reason are active.
                    if (row.STATUS_REASONRow.ACTIVE == "Y")
                    {
                        if (statusReasonDialogLogger.IsDebugEnabled)statusReasonDialogLogger.Debug(String.Format("setReasons, Reason: {0} was added to list",
                                                                                                row.STATUS_REASONRow.NAME));
                        reasons.Add(new CustomKeyValuePair(row.STATUS_REASONRow.STATUS_REASON_KEY, row.STATUS_REASONRow.NAME));
                    }
                }
                foreach (CustomKeyValuePair reason in reasons)
                {
                    addToListBox(reason);
                }
            }
        }
        #endregion

        #region Private Methods

        protected override void rtbComments_TextChanged(object sender, EventArgs e)
        {
            previewComment.Text = SetCommentsString(CommentsText);
            LblCharLeft = string.Format("{0}/{1}",previewComment.TextLength, CommentMaxLength);
            // The typing limit is recomputed only when fewer than 20 characters remain; otherwise
            // it keeps the value set on the last selection or in Load.
            if (CommentMaxLength - previewComment.TextLength < 20)
            {
                LblCharLeftForeColor = Color.Red;
                GetSetCommentsMaxLength = CommentMaxLength.Value - (previewComment.TextLength - RtbCommentsTextLength);
            }
            else
            {
                LblCharLeftForeColor = StyleManager.SE_Label_ForeColor;
            }
        }

        /// <summary>
        /// For example, with reason "Late", comment "note" and LevelOfRequest "SPS" with spsCode
        /// "12", and a translation that leaves the template unchanged, this returns "Reason: Late.
        /// Comment: note. SPS_ID: 12".
        /// </summary>
        public string SetCommentsString(string commentText)
        {
            string commentString;
            // A code of "0" is treated like a missing identifier, so the plain template is used.
            if (LevelOfRequest == "SPS" && !string.IsNullOrEmpty(spsCode) && spsCode != "0")
            {
                commentString = GUIIntercept.ApplyTranslation("Reason: {0}. Comment: {1}. SPS_ID: {2}");
                remarksForRequest = String.Format(commentString, ListBox1Text, commentText, spsCode);
                return remarksForRequest;
            }
            else if (LevelOfRequest == "PPS" && !string.IsNullOrEmpty(ppsCode) && ppsCode != "0")
            {
                commentString = GUIIntercept.ApplyTranslation("Reason: {0}. Comment: {1}, PPS_ID: {2}");
                remarksForRequest = String.Format(commentString, ListBox1Text, commentText, ppsCode);
                return remarksForRequest;
            }
            else
            {
                commentString = GUIIntercept.ApplyTranslation("Reason: {0}. Comment: {1}.");
                remarksForRequest = String.Format(commentString, ListBox1Text, commentText);
                return remarksForRequest;
            }
        }

        /// <summary>
        /// The base stores the raw text and closes on a valid key; Comment is then replaced with
        /// the preview, even when the base rejected the key and the dialog stays open.
        /// </summary>
        public override void btnOK_Click(object sender, EventArgs e)
        {
            if (statusReasonDialogLogger.IsDebugEnabled) statusReasonDialogLogger.Debug(String.Format("btnOK_Click"));
            base.btnOK_Click(sender, e);
            Comment = previewComment.Text;
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the preview controls below the base controls and brings them to the front of the
        /// z-order with SetChildIndex 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.previewComment = new System.Windows.Forms.TextBox();
            this.lblPreviewComment = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // previewComment
            // 
            this.previewComment.Location = new System.Drawing.Point(12, 343);
            this.previewComment.Multiline = true;
            this.previewComment.Name = "previewComment";
            this.previewComment.ReadOnly = true;
            this.previewComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.previewComment.Size = new System.Drawing.Size(433, 110);
            this.previewComment.TabIndex = 19;
            // 
            // lblPreviewComment
            // 
            this.lblPreviewComment.AutoSize = true;
            this.lblPreviewComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblPreviewComment.Location = new System.Drawing.Point(12, 325);
            this.lblPreviewComment.Name = "lblPreviewComment";
            this.lblPreviewComment.Size = new System.Drawing.Size(107, 13);
            this.lblPreviewComment.TabIndex = 20;
            this.lblPreviewComment.Text = "Comment Preview";
            // 
            // StatusReasonDialogWithPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 506);
            this.Controls.Add(this.lblPreviewComment);
            this.Controls.Add(this.previewComment);
            this.Name = "StatusReasonDialogWithPreview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            this.Controls.SetChildIndex(this.previewComment, 0);
            this.Controls.SetChildIndex(this.lblPreviewComment, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
