/*
 * A collapsible card control that shows one broadcast message. Its header shows the sender or
 * recipients, the effective date, the title and the expiry, and the body label shows the content.
 * The constructor's type string decides the header: "DRAFT" hides the effective date, and "DRAFT"
 * and "SENT" show recipient names instead of the sender. SetCardBroadcastMessage stores the values
 * and calls resizeHeaderContent, which fits each header line to the control's width with an
 * ellipsis. Clicking the content toggles expansion, and a mouse-down on the group box raises
 * SelectedCard with the message key and type.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using DataWindow.DataWindowBase.DWHelpers;
    using Infragistics.Win.Misc;
    using System;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Drawing;

    public delegate void VoidHandler(object sender);
    public class CardBroadcastMessage : UserControl
    {
        /// <summary>
        /// Stays -1 until SetCardBroadcastMessage supplies the real key.
        /// </summary>
        long mbroadcastMessageKey = -1;
        System.Drawing.Bitmap mFlag = null;
        string mSender = string.Empty;
        string mRecipientsNames = string.Empty;
        string mTitle = string.Empty;
        string mContent = string.Empty;
        DateTime? mEffectiveDate = null;
        DateTime? mExpiryDate = null;
        int mPriority = 0;
        /// <summary>
        /// SetCardBroadcastMessage normalizes this to 1 or 2.
        /// </summary>
        int mRead = 1;
        string mHeaderContent = string.Empty;
        /// <summary>
        /// Captured from the designer's header image in the constructor and used whenever no flag
        /// bitmap is given.
        /// </summary>
        System.Drawing.Image DEFUALT_FLAG = null;
        string mMyTypeMessage;
        /// <summary>
        /// A fixed width subtracted from the control width in setStringLength before the text
        /// budget is computed.
        /// </summary>
        const int NET_HEADER_WITH = 250;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The instance of the expanderGroupBox container.
        /// </summary>
        private UltraExpandableGroupBox uegbCardMessage;
        private UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private UltraLabel ultraLabelContentBox;

        /// <summary>
        /// Event handler for new broadcast message was clicked
        /// </summary>
        public event LongHandler BtnNewBroadcastMessageClicked;

        /// <summary>
        /// Raised from the group box's MouseDown with this card, the mouse arguments, the message
        /// key and the type string.
        /// </summary>
        public event MouseHandler SelectedCard;

        /// <summary>
        /// Gets or sets a value indicating whether [is expanded].
        /// </summary>
        /// <value><c>true</c> if [is expanded]; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get { return uegbCardMessage.Expanded; }
            set { uegbCardMessage.Expanded = value; }
        }
        public long BroadcastMessageKey
        {
            get { return mbroadcastMessageKey ; }
        }
        /// <summary>
        /// Updates the label text only; the header and the label size are not recalculated.
        /// </summary>
        public string Content
        {
            get { return mContent; }
            set
            {
                mContent = value;
                ultraLabelContentBox.Text = mContent;
            }
        }
        public string Title
        {
            get { return mTitle; }
        }
        public Bitmap Flag
        {
            get { return mFlag ; }
            set
            {
                mFlag = value;
                // A null flag restores the default header image.
                this.uegbCardMessage.HeaderAppearance.Image = (mFlag == null ? DEFUALT_FLAG : mFlag);
            }
        }
        public string Sender
        {
            get { return mSender ; }
        }
        public string Recipients
        {
            get { return mRecipientsNames; }
        }
        public string Type
        {
            get { return mMyTypeMessage ; }
        }
        public DateTime? EffectiveDate
        {
            get { return mEffectiveDate; }
        }
        public DateTime? ExpiryDate
        {
            get { return mExpiryDate; }
        }
        /// <summary>
        /// These setters store the value only. The UI is not refreshed, and Read skips the 1-or-2
        /// normalization that SetCardBroadcastMessage applies.
        /// </summary>
        public int Priority
        {
            get { return mPriority; }
            set { mPriority = value; }
        }
        public int Read
        {
            get { return mRead; }
            set { mRead = value; }
        }
        public string HeaderContent
        {
            get { return mHeaderContent; }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CardBroadcastMessage" /> class.
        /// </summary>
        public CardBroadcastMessage(string myType, BroadcastMessageDisplay bmDisplay,RightToLeft rightToLeft , Bitmap flag = null) 
        {
            InitializeComponent();
            
            ultraLabelContentBox.ForeColor = StyleManager.SE_Label_ForeColor;
            ultraLabelContentBox.Margin = new Padding(20, 0, 3, 5);
            // Must follow InitializeComponent, because the default image comes from the designer
            // resources loaded there.
            DEFUALT_FLAG = this.uegbCardMessage.HeaderAppearance.Image as System.Drawing.Image;
            // Runs before SetCardBroadcastMessage so that resizeHeaderContent already sees
            // RightToLeft.Yes when it orders the header and places the ellipsis.
            if (rightToLeft == RightToLeft.Yes)
                SetRightToLeft();
            mMyTypeMessage = myType;
            DateTime? effectiveDate = null;
            // Type strings are compared case-sensitively. A DRAFT card gets no effective date, so
            // its header line holds only the name.
            if (!myType.Equals("DRAFT"))
                effectiveDate = bmDisplay.EffectiveDate;

            string sender = string.Empty;
            string recipients = string.Empty;
            // DRAFT and SENT cards show SelectedRecipientsName, which is empty unless a caller set
            // it; any other type shows the sender name.
            if (myType.Equals("DRAFT") || myType.Equals("SENT"))
                recipients = bmDisplay.SelectedRecipientsName;
            else
                sender = bmDisplay.SenderName;

            SetCardBroadcastMessage(bmDisplay.BroadcastMessageKey, sender
                , recipients, bmDisplay.Title, bmDisplay.Content, effectiveDate, flag,
                (int)bmDisplay.Priority, (int)bmDisplay.Read, bmDisplay.ExpiryDate);

            // on default starts as collapsed
            uegbCardMessage.Expanded = false;

            // Turns off horizontal scrolling on the content panel; its vertical auto-scroll is
            // unaffected.
            this.flowLayoutPanel1.HorizontalScroll.Enabled = false;
            this.flowLayoutPanel1.HorizontalScroll.Visible = false;
        }

        #region Event Handlers
        /// <summary>
        /// Handles the ExpandedStateChanged event of the uegbCardMessage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void uegbCardMessage_ExpandedStateChanged(object sender, EventArgs e)
        {
            // On expand, the text is measured with word breaks inside the panel's size, and the
            // label is given that measured width and height, so longer content gets a taller
            // label.
            if (uegbCardMessage.Expanded)
            {
                System.Drawing.Size sz = System.Windows.Forms.TextRenderer.MeasureText(
                    this.ultraLabelContentBox.Text, this.ultraLabelContentBox.Font, ultraExpandableGroupBoxPanel1.Size,
                        TextFormatFlags.WordBreak);
                this.ultraLabelContentBox.Height = sz.Height;
                this.ultraLabelContentBox.Width = sz.Width;
            }
            else
            {
                // cannot shrink the size of the card if it's a card of collapsed header
                // error on autoSize: not respecting the width we define
                uegbCardMessage.AutoSize = false;
            }
        }
        private void uegbCardMessage_MouseDown(object sender, MouseEventArgs e)
        {
            if (SelectedCard != null)
                SelectedCard(this, e, mbroadcastMessageKey , mMyTypeMessage);
        }
        private void ultraLabelContentBox_Click(object sender, EventArgs e)
        {
            changeExpanedCardState();
        }
        private void flowLayoutPanel1_Click(object sender, EventArgs e)
        {
            changeExpanedCardState();
        }
        #endregion//Event Handlers

        #region Public Functions
        /// <summary>
        /// This method is public and can repopulate an existing card; every field, the header image
        /// and the label are overwritten.
        /// </summary>
        public void SetCardBroadcastMessage(long broadcastMessageKey, string sender, string recipients,
            string title, string content, DateTime? effective, Bitmap flag,
            int priority, int read, DateTime? expiry = default(DateTime?))
        {
            mbroadcastMessageKey = broadcastMessageKey;
            mSender = sender;
            mRecipientsNames = recipients;
            mTitle = title;
            mContent = content;
            mExpiryDate = expiry;
            mEffectiveDate = effective;
            mFlag = flag;
            mPriority = priority;
            // Any value other than 1 becomes 2; for example, 0 or 3 is stored as 2.
            mRead = (read == 1 ? 1 : 2);

            this.uegbCardMessage.HeaderAppearance.Image = (mFlag != null ? mFlag : DEFUALT_FLAG);
            string dateFromContent = getEffectiveDate();
            string sendersContent = getSenderOrRecipients();
            string expiryContent = getExpiryDate();
            // A single-line form of the header, exposed through HeaderContent. The text actually
            // displayed is built separately by resizeHeaderContent.
            mHeaderContent = string.Format("{0} {1} {2} {3}", sendersContent, dateFromContent, mTitle,expiryContent);
            resizeHeaderContent();
            ultraLabelContentBox.Text = mContent;
        }
        /// <summary>
        /// Fits each line to the current Width, so it can be called again after a resize. The
        /// header has three lines: name (with the date when one exists), title and expiry. Without
        /// a date, the name is truncated alone. With a date, the name is truncated with room
        /// reserved for the date, and the order of date and name depends on RightToLeft.
        /// </summary>
        public void resizeHeaderContent()
        {
            System.Drawing.Font hFont = uegbCardMessage.Font;
            string header = string.Empty;
            if (!this.mEffectiveDate.HasValue)
            {
                header = setStringLength(getSenderOrRecipients(), hFont, this.Width, false);
            }
            else
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    header = string.Format("{0} {1}",getEffectiveDate(), setStringLength(getSenderOrRecipients(), hFont, this.Width, true));
                }
                else
                {
                    header = string.Format("{1} {0}", getEffectiveDate(), setStringLength(getSenderOrRecipients(), hFont, this.Width, true));
                }
            }
            string title = setStringLength(mTitle, hFont, this.Width, false);
            uegbCardMessage.Text = string.Format(" {0} \n {1} \n {2}",header, title,getExpiryDate());
        }
        #endregion//Public Functions

        /// <summary>
        /// Gets the sender or recipients.
        /// </summary>
        /// <returns></returns>
        private string getSenderOrRecipients()
        {
            // An empty sender means the card lists recipients instead.
            if (mSender == string.Empty)
                return mRecipientsNames;
            return mSender;
        }

        private string getEffectiveDate()
        {
            // A date more than one day before now shows as a short date only, while a newer one
            // shows full date and time. For example, three days ago gives the short date, and two
            // hours ago gives date and time. A null date makes the lifted comparison false, falls
            // through the null check, and returns empty.
            if (mEffectiveDate < DateTime.Now.AddDays(-1))
                return ((DateTime)mEffectiveDate).Date.ToString("d");
            else if (mEffectiveDate != null)
                return mEffectiveDate.Value.ToString();
            return string.Empty;
        }
        private  string getExpiryDate()
        {
            if (mExpiryDate != null)
            {
                // Only the date part is shown, in short date format, after a fixed "Expiry Date: "
                // prefix.
                return "Expiry Date: " + ((DateTime)mExpiryDate).Date.ToString("d"); 
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the length of the string.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="font">The font.</param>
        /// <returns></returns>
        private string setStringLength(string str, System.Drawing.Font font,int formWidth, bool includeEffectiveDate)
        {
            // The budget is formWidth minus NET_HEADER_WITH minus the width of "... ", and also
            // minus the date width when the date is included. For example, Width 450 with dots at
            // 15 gives 450 − 250 − 15 = 185.
            int widthOfthreeDots = TextRenderer.MeasureText("... " , font).Width;
            int avilableWidth;
            if (includeEffectiveDate)
            {
                string effectiveDate = string.Empty;
                if(mEffectiveDate != null)
                    effectiveDate = mEffectiveDate.ToString();
                int effectiveDateWidth = TextRenderer.MeasureText(effectiveDate, font).Width;
                avilableWidth = formWidth - NET_HEADER_WITH - effectiveDateWidth - widthOfthreeDots;
            }
            else
                avilableWidth =  formWidth - NET_HEADER_WITH - widthOfthreeDots;

            // Strings are measured with GDI+ on a throwaway 1×1 bitmap, while the ellipsis above
            // is measured with TextRenderer.
            using (Graphics squareG = System.Drawing.Graphics.FromImage(new Bitmap(1, 1)))
            {
                SizeF size = squareG.MeasureString(str, font);
                float strSize = size.Width;
                //the height of the card 
                if (this.uegbCardMessage.Height < size.Height * 3)
                {
                    this.uegbCardMessage.Height = (int)size.Height * 3; 
                }
                // Estimates the cut point from the width ratio. For example, a 60-character string
                // measuring 300 with a budget of 185 gives a ratio of about 0.617 and an index of
                // 37.
                float ratio = (avilableWidth) / strSize;
                int indexClosed = (int)(str.Length * ratio);
                // A string that already fits comes back unchanged, with no ellipsis.
                if (indexClosed >= str.Length)
                    return str;
                if (indexClosed > 0)
                {
                    // Measures the prefixes ending one before, at and one after the estimate, and
                    // keeps whichever width is closest to formWidth. A tie prefers indexClosed,
                    // then indexClosed + 1.
                    int w = Math.Abs(formWidth - (int)squareG.MeasureString(str.Substring(0, indexClosed), font).Width);
                    int w1 = Math.Abs(formWidth - (int)squareG.MeasureString(str.Substring(0, indexClosed + 1), font).Width);
                    int w2 = Math.Abs(formWidth - (int)squareG.MeasureString(str.Substring(0, indexClosed - 1), font).Width);
                    int min = Math.Min(Math.Min(w, w1), w2);
                    int index = 0;
                    if (min == w)
                        index = indexClosed;
                    else if (min == w1)
                        index = indexClosed + 1;
                    else
                        index = indexClosed - 1;
                    // In right-to-left mode the dots are put before the kept prefix instead of
                    // after it.
                    if (this.RightToLeft == RightToLeft.Yes)
                        return "..."+str.Substring(0, index);
                    return str.Substring(0, index) + "...";

                }
                else
                    return string.Empty;
            }
        }
        /// <summary> 
        /// Responsible for set RightToLeft on desire elements within this control
        /// </summary>
        private void SetRightToLeft()
        {
            // Only the control and its direct children are set explicitly; the group box's
            // alignment and style are changed separately below.
            this.RightToLeft = RightToLeft.Yes;
            foreach (Control c in this.Controls)
            {
                c.RightToLeft = RightToLeft.Yes;
            }
            this.uegbCardMessage.ExpansionIndicator = Infragistics.Win.Misc.GroupBoxExpansionIndicator.Far;
            this.uegbCardMessage.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Center;
            this.uegbCardMessage.HeaderAppearance.ImageHAlign = Infragistics.Win.HAlign.Right;
            this.uegbCardMessage.HeaderAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
            // Moves the 20-pixel content indent from the left margin to the right.
            this.ultraLabelContentBox.Margin = new Padding(3, 0, 20, 5);
            uegbCardMessage.StyleSetName = "Broadcast RightToLeft";
        }
        /// <summary>
        /// Changes the expaned card state.
        /// </summary>
        private void changeExpanedCardState()
        {
            // Flips IsExpanded, which raises ExpandedStateChanged and so resizes the label on
            // expand.
            if (IsExpanded)
            {
                IsExpanded = false;
            }
            else
            {
                IsExpanded = true;
            }
        }

        #region clean up 
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

       
        /// <summary>
        /// Builds the control tree: group box, then panel, then a top-down flow panel with wrapping
        /// off and auto-scroll on, then the content label. It starts the card collapsed with header
        /// clicks toggling expansion, and wires the expand, mouse-down and click handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardBroadcastMessage));
            this.uegbCardMessage = new Infragistics.Win.Misc.UltraExpandableGroupBox();
            this.ultraExpandableGroupBoxPanel1 = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ultraLabelContentBox = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.uegbCardMessage)).BeginInit();
            this.uegbCardMessage.SuspendLayout();
            this.ultraExpandableGroupBoxPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uegbCardMessage
            // 
            this.uegbCardMessage.AllowDrop = true;
            this.uegbCardMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.uegbCardMessage.Controls.Add(this.ultraExpandableGroupBoxPanel1);
            this.uegbCardMessage.Expanded = false;
            this.uegbCardMessage.ExpandedSize = new System.Drawing.Size(320, 166);
            this.uegbCardMessage.ExpansionIndicator = Infragistics.Win.Misc.GroupBoxExpansionIndicator.None;
            appearance1.FontData.BoldAsString = "False";
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.uegbCardMessage.HeaderAppearance = appearance1;
            this.uegbCardMessage.HeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.uegbCardMessage.HeaderClickAction = Infragistics.Win.Misc.GroupBoxHeaderClickAction.ToggleExpansion;
            this.uegbCardMessage.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.uegbCardMessage.Location = new System.Drawing.Point(0, 0);
            this.uegbCardMessage.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.uegbCardMessage.Name = "uegbCardMessage";
            this.uegbCardMessage.Size = new System.Drawing.Size(320, 24);
            this.uegbCardMessage.StyleSetName = "Broadcast";
            this.uegbCardMessage.TabIndex = 0;
            this.uegbCardMessage.Text = "header";
            this.uegbCardMessage.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.uegbCardMessage.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2003;
            this.uegbCardMessage.ExpandedStateChanged += new System.EventHandler(this.uegbCardMessage_ExpandedStateChanged);
            this.uegbCardMessage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.uegbCardMessage_MouseDown);
            // 
            // ultraExpandableGroupBoxPanel1
            // 
            this.ultraExpandableGroupBoxPanel1.AutoSize = true;
            this.ultraExpandableGroupBoxPanel1.Controls.Add(this.flowLayoutPanel1);
            this.ultraExpandableGroupBoxPanel1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraExpandableGroupBoxPanel1.Name = "ultraExpandableGroupBoxPanel1";
            this.ultraExpandableGroupBoxPanel1.Size = new System.Drawing.Size(316, 142);
            this.ultraExpandableGroupBoxPanel1.TabIndex = 0;
            this.ultraExpandableGroupBoxPanel1.Visible = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.Add(this.ultraLabelContentBox);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(316, 142);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            this.flowLayoutPanel1.Click += new System.EventHandler(this.flowLayoutPanel1_Click);
            // 
            // ultraLabelContentBox
            // 
            this.ultraLabelContentBox.AutoSize = true;
            this.ultraLabelContentBox.Location = new System.Drawing.Point(20, 0);
            this.ultraLabelContentBox.Margin = new System.Windows.Forms.Padding(20, 0, 3, 5);
            this.ultraLabelContentBox.Name = "ultraLabelContentBox";
            this.ultraLabelContentBox.Size = new System.Drawing.Size(0, 0);
            this.ultraLabelContentBox.StyleSetName = "Broadcast";
            this.ultraLabelContentBox.TabIndex = 1;
            this.ultraLabelContentBox.Click += new System.EventHandler(this.ultraLabelContentBox_Click);
            // 
            // CardBroadcastMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uegbCardMessage);
            this.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.Name = "CardBroadcastMessage";
            this.Size = new System.Drawing.Size(323, 169);
            ((System.ComponentModel.ISupportInitialize)(this.uegbCardMessage)).EndInit();
            this.uegbCardMessage.ResumeLayout(false);
            this.uegbCardMessage.PerformLayout();
            this.ultraExpandableGroupBoxPanel1.ResumeLayout(false);
            this.ultraExpandableGroupBoxPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
