/*
 * Shows a modal dialog where the user picks a reason code from a list and may type a comment. The
 * constructor loads two lookup tables once. The caller then fills the list with setReasons or
 * setJustificationReasons and sets the header values, usually through SetDialogSubText, before the
 * form loads, because the Load handler formats the header from them. OK is disabled until an item
 * is selected. Accepting with a non-zero key stores it in SelectedReason and the box text in
 * Comment. CommentMaxLength, if set before Load, caps the comment box and drives the character
 * counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.DataWindow.DataWindowBase;


namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    public class StatusReasonDialog : RISForm
    {
        /// <summary>
        /// Both data sets are filled once in the constructor, and setReasons and
        /// setJustificationReasons query them in memory each time the list is rebuilt.
        /// </summary>
        StatusReason dsStatusReason = new StatusReason();
        OrderJustificationReason dsOrderJustificationReason = new OrderJustificationReason();
        private Panel panel1;
        private Button btnCancel;
        private Button btnOK;
        private Label lblComment;
        private ListBox listBox1;
        private Label label1;
        private TextBox rtbComments;
        private Label lblPatient;
        private CheckBox chkApplyToAll;
        public string FullName = "";
        public string AccessionNumber = "";
        /// <summary>
        /// FullName, AccessionNumber and RemainingCount are read only in the Load handler, so they
        /// must be set before the form is shown to appear in the header and check box text.
        /// </summary>
        public int RemainingCount = 0;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;
        private Label lblCharLeft;
        /// <summary>
        /// This stays null until OK is accepted with a non-zero key, so null after the dialog
        /// closes means no reason was chosen.
        /// </summary>
        private decimal? mSelectedReason = null;
        private string mComment = "";
        /// <summary>
        /// When this is null or negative no cap is applied from code: the designer limit of 500
        /// stays and Load hides the counter label.
        /// </summary>
        private int? mCommentMaxLength = null;

        public StatusReasonDialog()
        {
            Logger.Log(100793m, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();

            // In the designer the constructor stops here, so there is no data store access or
            // event wiring at design time.
            if (r2Common.Utils.DesignTime.Check) return;

            // OK starts disabled and the first selection enables it; nothing disables it again.
            btnOK.Enabled = false;
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
            RISDataStore.getInstance().loadLookupTable(this.dsStatusReason);
            RISDataStore.getInstance().loadLookupTable(this.dsOrderJustificationReason);
            Logger.Log(100793m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex >= 0)
            {
                btnOK.Enabled = true;
            }
        }

        public void setReasons(decimal statusKey)
        {
            Logger.Log(100794m);
            String statusColName = dsStatusReason.STATUS_X_STATUS_REASON.STATUS_KEYColumn.ColumnName;
            // Select filters the cross-reference table by status key and by its own ACTIVE flag;
            // the loop below also requires the linked STATUS_REASON row to be active.
            StatusReason.STATUS_X_STATUS_REASONRow[] rows =  (StatusReason.STATUS_X_STATUS_REASONRow[]) dsStatusReason.STATUS_X_STATUS_REASON.Select(statusColName + " = " + statusKey + " and ACTIVE='Y'");

			List<CustomKeyValuePair> source = new List<CustomKeyValuePair>();
			// The list is cleared only when at least one matching row exists, so with no matches
			// the items from an earlier call stay in the list.
			if (rows.Length > 0)
			{
				listBox1.Items.Clear();

				foreach (StatusReason.STATUS_X_STATUS_REASONRow r in rows)
				{
					if (r.STATUS_REASONRow.ACTIVE == "Y")
					{
						// Each item is a key/name pair; btnOK_Click reads the key back with
						// GetKey.
						source.Add(new CustomKeyValuePair(r.STATUS_REASONRow.STATUS_REASON_KEY, r.STATUS_REASONRow.NAME));
					}
				}

				foreach (CustomKeyValuePair pair in source)
				{
					listBox1.Items.Add(pair);
				}
			}
        }

        public void setJustificationReasons(decimal justificationStatusKey)
        {
            Logger.Log(100794m);
            String justificationStatusColName = dsOrderJustificationReason.ORDER_JUSTIFICATION_REASON.JUSTIFICATION_STATUS_KEYColumn.ColumnName;
            OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow[] orderRows = (OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow[])dsOrderJustificationReason.ORDER_JUSTIFICATION_REASON.Select(justificationStatusColName + " = " + justificationStatusKey + " and ACTIVE='Y'");

            List<CustomKeyValuePair> sourceOrders = new List<CustomKeyValuePair>();
            // Unlike setReasons, this clears the list before the row check, so no matches leaves
            // the list empty and hasReasonList false.
            listBox1.Items.Clear();
            if (orderRows.Length > 0)
            {
                foreach (OrderJustificationReason.ORDER_JUSTIFICATION_REASONRow r in orderRows)
                {
                    sourceOrders.Add(new CustomKeyValuePair(r.JUSTIFICATION_REASON_KEY, r.REASON_DESCRIPTION));
                }

                foreach (CustomKeyValuePair pair in sourceOrders)
                {
                    listBox1.Items.Add(pair);
                }
            }
        }

        /// <summary>
        /// Registers the given form with authorization manager
        /// </summary>
        /// <param name="sender">The form to register.</param>
        /// <param name="e"></param>
        private void StatusReasonDialog_Layout(object sender, LayoutEventArgs e)
        {
            // The sender is the dialog itself. The handler detaches on its first run, so
            // AuthorizationManager.Register is called once even though Layout fires repeatedly.
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= StatusReasonDialog_Layout;
                AuthorizationManager.Register(form);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Logger.Log(100792m);
            // The comment is stored before the key check, so it is updated even when the selection
            // is rejected.
            Comment = rtbComments.Text.ToString();
             
			decimal statusReasonKey = 0;

			// A key of 0 counts as no reason, so the dialog stays open with a message instead of
			// closing with OK.
			statusReasonKey = ((CustomKeyValuePair)listBox1.SelectedItem).GetKey();
			
			if (statusReasonKey != 0)
			 {
               SelectedReason = statusReasonKey;
               DialogResult = DialogResult.OK;
               Close();
             }
			 else
			{
				MessageBoxCS.Show(String.Format("A Reason Code is required"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand); 
			}    
        }

        private void StatusReasonDialog_Load(object sender, EventArgs e)
        {
            // Apply translations.
            lblPatient.Text = String.Format(GUIIntercept.ApplyTranslation(lblPatient.Text), FullName, AccessionNumber);
            // The designer texts hold {0} and {1} placeholders. Each template is translated first
            // and then filled, giving for example "Patient: LAST, FIRST - Accession #: value".
            chkApplyToAll.Text = String.Format(GUIIntercept.ApplyTranslation(chkApplyToAll.Text), RemainingCount.ToString());
            // A value of 0 or more replaces the designer limit and seeds the counter; for example,
            // a cap of 200 with empty text shows 0/200.
            if ((CommentMaxLength != null) && (CommentMaxLength > -1))
            {
                rtbComments.MaxLength = (int)this.CommentMaxLength;
                lblCharLeft.Text = String.Format("{0}/{1}", rtbComments.TextLength, CommentMaxLength);
            }
            else
            {
                lblCharLeft.Visible = false;
            }

        }

        public void SetDialogSubText(DataSetContainer wdscOrder)
        {
            // Each part falls back to a translated placeholder when its table has no rows. Only
            // the first PERSON and ORDERS rows are used, and the name is LAST_NAME alone when the
            // first name is null.
            String fullName = GUIIntercept.ApplyTranslation("Not Available");
		    if (wdscOrder.patientDetail.PERSON.Rows.Count > 0)
		    {
			    fullName = wdscOrder.patientDetail.PERSON[0].LAST_NAME;
			    if (!wdscOrder.patientDetail.PERSON[0].IsFIRST_NAMENull())
                    fullName += ", " + wdscOrder.patientDetail.PERSON[0].FIRST_NAME;
            }
		    FullName = fullName;
            String accessionNumber = GUIIntercept.ApplyTranslation("Not Available");
		    if (wdscOrder.orderDetail.ORDERS.Rows.Count > 0)
		    {
			    accessionNumber = wdscOrder.orderDetail.ORDERS[0].ACCESSION_NUMBER;
		    }
		    AccessionNumber = accessionNumber;
        }

        public decimal? SelectedReason
        {
            get
            {
                return mSelectedReason;
            }
            set
            {
                mSelectedReason = value;
            }
        }

        public string Comment
        {
            get
            {
                return mComment;
            }
            set
            {
                mComment = value;
            }
        }

        public Int32? CommentMaxLength
        {
            get
            {
                return mCommentMaxLength;
            }
            set
            {
                mCommentMaxLength = value;
            }
        }

        /// <summary>
        /// This is true once a fill method has added at least one item, so a caller can tell
        /// whether any reason is available.
        /// </summary>
        public bool hasReasonList
        {
            get
            {
                if (listBox1.Items.Count > 0)
                    return true;
                return false;
            }
        }

        private void rtbComments_TextChanged(object sender, EventArgs e)
        {
            // Without a cap the counter text is not updated at all.
            if (!CommentMaxLength.HasValue)
                return;
            string text = string.Format("{0}/{1}", rtbComments.TextLength, CommentMaxLength);
            lblCharLeft.Text = text;
            // The counter turns red when fewer than 20 characters remain. With a cap of 500 and
            // 485 typed, diff is 15 and the label reads 485/500 in red; at 480 typed, diff is 20
            // and the normal label colour returns.
            int diff = (int)CommentMaxLength - rtbComments.TextLength;
            if (diff < 20)
                lblCharLeft.ForeColor = Color.Red;
            else
                lblCharLeft.ForeColor = Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.StyleManager.SE_Label_ForeColor;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100791m);
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkApplyToAll = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblComment = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rtbComments = new System.Windows.Forms.TextBox();
            this.lblPatient = new System.Windows.Forms.Label();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.lblCharLeft = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkApplyToAll);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 327);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(458, 29);
            this.panel1.TabIndex = 0;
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
            this.btnCancel.Location = new System.Drawing.Point(378, 3);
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
            this.btnOK.Location = new System.Drawing.Point(298, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblComment
            // 
            this.lblComment.AccessibleName = "UI.StatusChange.OpenForm";
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComment.Location = new System.Drawing.Point(9, 202);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(58, 13);
            this.lblComment.TabIndex = 2;
            this.lblComment.Text = "Comment";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(12, 52);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(434, 147);
            this.listBox1.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.StatusChange.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(9, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Reason";
            // 
            // rtbComments
            // 
            this.rtbComments.AcceptsReturn = true;
            this.rtbComments.Location = new System.Drawing.Point(12, 218);
            this.rtbComments.MaxLength = 500;
            this.rtbComments.Multiline = true;
            this.rtbComments.Name = "rtbComments";
            this.rtbComments.Size = new System.Drawing.Size(433, 83);
            this.rtbComments.TabIndex = 7;
            this.rtbComments.TextChanged += new System.EventHandler(this.rtbComments_TextChanged);
            // 
            // lblPatient
            // 
            this.lblPatient.AccessibleName = "UI.StatusChange.OpenForm";
            this.lblPatient.AutoSize = true;
            this.lblPatient.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPatient.Location = new System.Drawing.Point(9, 8);
            this.lblPatient.Name = "lblPatient";
            this.lblPatient.Size = new System.Drawing.Size(148, 13);
            this.lblPatient.TabIndex = 8;
            this.lblPatient.Text = "Patient: {0} - Accession #: {1}";
            // 
            // ultraPanel1
            // 
            // 
            // ultraPanel1.ClientArea
            // 
            this.ultraPanel1.ClientArea.Controls.Add(this.lblCharLeft);
            this.ultraPanel1.Location = new System.Drawing.Point(358, 306);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size(87, 18);
            this.ultraPanel1.TabIndex = 9;
            // 
            // lblCharLeft
            // 
            this.lblCharLeft.AutoSize = true;
            this.lblCharLeft.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCharLeft.Location = new System.Drawing.Point(51, 0);
            this.lblCharLeft.Name = "lblCharLeft";
            this.lblCharLeft.Size = new System.Drawing.Size(36, 13);
            this.lblCharLeft.TabIndex = 4;
            this.lblCharLeft.Text = "0/500";
            this.lblCharLeft.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StatusReasonDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleName = "UI.StatusChange.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(458, 356);
            this.Controls.Add(this.ultraPanel1);
            this.Controls.Add(this.lblPatient);
            this.Controls.Add(this.rtbComments);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "StatusReasonDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Enter Reason Code";
            this.Load += new System.EventHandler(this.StatusReasonDialog_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.StatusReasonDialog_Layout);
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
}
