/*
 * Lets the user write a secure mail message and choose its recipient, then closes with OK so the
 * caller can read To, Subject and Content. The recipient comes from the DetermineDestination
 * callback run by the To... button, or from the reply constructor. Once chosen, it is held in
 * mDestination while txtTo shows its display name. Editing txtTo to anything other than that name
 * or address drops mDestination, and To then falls back to the trimmed typed text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.HISPInbox
{
    /// <summary>
    /// Writes a secure mail message: the recipient is chosen through the mail client (its
    /// "To..." lookup), a reply starts with the original sender and the quoted message.
    /// </summary>
    public class Compose : Form
    {
        /// <summary>
        /// A recipient: the address the message goes to and the name shown for it.
        /// </summary>
        public class DestinationDetails
        {
            public string Destination { get; set; }
            public string DisplayName { get; set; }
        }

        /// <summary>
        /// Callback the To... button runs to look up a recipient. A null result, or one without a
        /// Destination, leaves the current recipient unchanged.
        /// </summary>
        public delegate DestinationDetails DetermineDestination(object sender, EventArgs e);

        private readonly DetermineDestination mDetermineDestination;
        private DestinationDetails mDestination = null;

        private TextBox txtTo;
        private Button btnTo;
        private TextBox txtSubject;
        private TextBox txtContent;
        private Button btnSend;
        private Button btnCancel;

        public Compose(DetermineDestination aDetermineDestination)
        {
            mDetermineDestination = aDetermineDestination;
            InitializeComponent();
        }

        public Compose(DetermineDestination aDetermineDestination, DestinationDetails aDestination, EMessage aOriginal)
            : this(aDetermineDestination)
        {
            SetDestination(aDestination);
            if (aOriginal != null)
            {
                string subject = aOriginal.Subject ?? string.Empty;
                // Adds the reply prefix only once: "Hello" becomes "RE: Hello", while "re: Hello"
                // is kept as it is, because the check ignores case.
                txtSubject.Text = subject.StartsWith("RE:", StringComparison.OrdinalIgnoreCase) ? subject : "RE: " + subject;
                // Two empty lines come first so the reply is typed above the quoted header and
                // body.
                txtContent.Text = Environment.NewLine + Environment.NewLine + "----- " + aOriginal.From + " " + aOriginal.SentOn + " -----"
                    + Environment.NewLine + aOriginal.TextBody;
            }
        }

        /// <summary>The recipient's address.</summary>
        public string To
        {
            get { return mDestination != null && !string.IsNullOrEmpty(mDestination.Destination) ? mDestination.Destination : txtTo.Text.Trim(); }
        }

        public string Subject
        {
            get { return txtSubject.Text; }
        }

        public string Content
        {
            get { return txtContent.Text; }
        }

        private void SetDestination(DestinationDetails aDestination)
        {
            if (aDestination == null || string.IsNullOrEmpty(aDestination.Destination))
            {
                return;
            }
            // mDestination is set before the text so that the TextChanged handler sees the new
            // text match the new recipient and keeps it.
            mDestination = aDestination;
            txtTo.Text = string.IsNullOrEmpty(aDestination.DisplayName) ? aDestination.Destination : aDestination.DisplayName;
        }

        private void btnTo_Click(object sender, EventArgs e)
        {
            if (mDetermineDestination != null)
            {
                SetDestination(mDetermineDestination(this, e));
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // When no recipient was looked up, To is the trimmed typed text, so a box of spaces
            // counts as empty. Setting DialogResult on a modal form closes it.
            if (To.Length == 0)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please choose the recipient."));
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            btnTo = new Button { Text = GUIIntercept.ApplyTranslation("To..."), Location = new Point(12, 10), Name = "btnTo" };
            txtTo = new TextBox { Location = new Point(95, 12), Width = 470, Name = "txtTo" };
            txtTo.TextChanged += delegate
            {
                if (mDestination != null && txtTo.Text != mDestination.DisplayName && txtTo.Text != mDestination.Destination)
                {
                    mDestination = null;
                }
            };
            Label lblSubject = new Label { Text = GUIIntercept.ApplyTranslation("Subject"), Location = new Point(12, 46), AutoSize = true };
            txtSubject = new TextBox { Location = new Point(95, 43), Width = 470, Name = "txtSubject" };
            txtContent = new TextBox
            {
                Location = new Point(12, 76),
                Size = new Size(553, 290),
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true,
                Name = "txtContent",
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            btnSend = new Button { Text = GUIIntercept.ApplyTranslation("Send"), Location = new Point(409, 376), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(490, 376), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnTo.Click += btnTo_Click;
            btnSend.Click += btnSend_Click;

            Text = GUIIntercept.ApplyTranslation("Compose");
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(577, 411);
            MinimumSize = new Size(400, 300);
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { btnTo, txtTo, lblSubject, txtSubject, txtContent, btnSend, btnCancel });
        }
    }
}
