/*
 * Shows a paged mail list in a grid, renders the selected message with its attachments, and lets
 * the user preview or file clinical-document attachments against a patient. The constructor gets
 * credentials and a vendor key from abstract members that a subclass supplies. GetMessageList then
 * fetches one page, fills a DataTable for the grid and prefetches uncached message bodies into
 * messageCache on a background task. Selecting a row runs inboxGrid_AfterSelectChange, which reads
 * the message from that cache or from the data store, then rebuilds the attachment labels and the
 * message text. All attachment labels share one context menu, whose items map the clicked label
 * back to its attachment through attachmentLabels: Preview turns the document into HTML with a
 * stylesheet, and Upload hosts a patient search whose selection uploads the document.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.Controls;
using System.Globalization;
using System.Threading.Tasks;
using System.Drawing;
using Velneto.LandeTor.UI.Main_Components.Base;
using System.Xml.Xsl;
using System.Xml;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Main_Components.Inbox;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MUClinicalDocument;

namespace Velneto.LandeTor.UI.Main_Components.HISPInbox
{
    /// <summary>
    /// Subclasses supply the credentials, the vendor key and, optionally, display and address
    /// formatting; paging, caching, layout and the attachment actions are shared here.
    /// </summary>
    public abstract class RISMailClient : RISForm
    {
        /// <summary>
        /// Vendor key from getVendorTypeKey, passed as the first argument of every message call to
        /// the data store.
        /// </summary>
        private decimal hisp;
        private bool mAllowCompose;

        /// <summary>
        /// Setting false hides Compose, Reply and Switch; setting true does not show them again,
        /// because OnAllowComposeStateChange acts only on false.
        /// </summary>
        protected bool AllowCompose
        {
            get
            {
                return mAllowCompose;
            }
            set
            {
                mAllowCompose = value;
                OnAllowComposeStateChange();
            }
        }

        /// <summary>
        /// Page numbers start at 1. Both totals stay -1 until a successful GetMessageList call
        /// fills them from the server reply.
        /// </summary>
        private int mCurrentPage = 1;
        private int mTotalMessages = -1;
        private int mTotalPages = -1;
        /// <summary>
        /// Page size requested from the data store on every list fetch.
        /// </summary>
        public const int MESSAGES_PER_PAGE = 50;
        /// <summary>
        /// The attachments panel grows to at most this many rows of labels; further rows are
        /// reached through the panel's auto scroll.
        /// </summary>
        public const int MAX_LINES_OF_ATTACHMENTS = 3;
        /// <summary>
        /// Height of one row of attachment labels; used both as the panel height for one row and as
        /// the step down when a label wraps.
        /// </summary>
        public const int INITIAL_ATTACHMENT_PANEL_HEIGHT = 21;
        public const int INITIAL_ATTACHMENT_LABEL_X = 7;
        public const int ATTACHMENT_LABEL_SPACING = 6;
        /// <summary>
        /// Reserve kept at the panel's right edge, so the wrap test leaves room for a vertical
        /// scroll bar.
        /// </summary>
        public const int SCROLLBAR_WIDTH = 10;

        /// <summary>
        /// Message bodies keyed by message id, filled both by the selection handler and by the
        /// background prefetch in GetMessageList. Every add happens under a lock on this dictionary
        /// and re-checks the key, so the two writers never add the same id twice.
        /// </summary>
        private Dictionary<decimal, EMessage> messageCache = new Dictionary<decimal, EMessage>();
        /// <summary>
        /// Message whose text is on screen; Reply and patientSelected read its sent time and
        /// subject.
        /// </summary>
        private EMessage mCurrentMessage = null;
        /// <summary>
        /// Attachment chosen for upload; set by uploadMenuItem_Click and cleared by
        /// closeSearchForm, so patientSelected must read it before the form closes.
        /// </summary>
        private EAttachment mCurrentAttachment = null;
        private string[] credentials = null;
        /// <summary>
        /// Maps each attachment label on screen to its attachment; rebuilt on every selection, so
        /// the context menu only resolves current labels.
        /// </summary>
        private Dictionary<Label, EAttachment> attachmentLabels = new Dictionary<Label, EAttachment>();
        private Label attachmentsHeaderLabel = null;
        private RISForm mSearchForm = null;
        private MailboxType mMailboxType = MailboxType.Inbox;

        public RISMailClient()
        {
            // Credentials come from the subclass. A null reply closes the form before any control
            // is built.
            if (credentials == null) credentials = getLoginCredentials();
            if (credentials == null)
            {
                Close();
            }
            else
            {

                InitializeComponent();

                // The clinical document type lookup table is loaded here so the subclass can
                // derive the vendor key from it.
                MUClinicalDocuments tempMUClinicalDocumentsDS = new MUClinicalDocuments();
                tempMUClinicalDocumentsDS = RISDataStore.getInstance().getLookupTable(tempMUClinicalDocumentsDS.DataSetName)
                    as MUClinicalDocuments;

                hisp = getVendorTypeKey(tempMUClinicalDocumentsDS);
                // Loads the first page and sets the Sender/Recipient columns; a null DataSource
                // means the fetch failed, and the form closes.
                OnMailboxTypeChange();
                if (inboxGrid.DataSource == null)
                {
                    Close();
                    return;
                }
                inboxGrid.AfterSelectChange += new AfterSelectChangeEventHandler(inboxGrid_AfterSelectChange);

                // These settings run after OnMailboxTypeChange, so the SENDER width of 200
                // replaces the width that method copied. MESSAGE_KEY and the raw ORIGINAL_*
                // strings stay hidden but are read back on selection and reply.
                inboxGrid.DisplayLayout.Bands[0].Columns["MESSAGE_KEY"].Hidden = true;
                inboxGrid.DisplayLayout.Bands[0].Columns["ORIGINAL_SENDER_STRING"].Hidden = true;
                inboxGrid.DisplayLayout.Bands[0].Columns["SENDER"].Width = 200;

                inboxGrid.DisplayLayout.Bands[0].Columns["ORIGINAL_RECIPIENT_STRING"].Hidden = true;
                inboxGrid.DisplayLayout.Bands[0].Columns["RECIPIENT"].Width = 200;

                inboxGrid.DisplayLayout.Bands[0].Columns["SUBJECT"].Width = 500;

                inboxGrid.DisplayLayout.Bands[0].Columns["RECEIVE_DATE"].Width = 150;
                // "g" is the general short date and time pattern, formatted in the user's current
                // culture.
                inboxGrid.DisplayLayout.Bands[0].Columns["RECEIVE_DATE"].Format = "g";
                inboxGrid.DisplayLayout.Bands[0].Columns["RECEIVE_DATE"].FormatInfo = CultureInfo.CurrentCulture;

                inboxGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
                // Read-only grid where a click selects one whole row, so a single message is read
                // at a time.
                inboxGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
                inboxGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
                inboxGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

                // Sorts by receive date; the true argument requests descending order, newest
                // first.
                inboxGrid.DisplayLayout.Bands[0].SortedColumns.Add("RECEIVE_DATE", true);

                // Select the first row, if there is one.
                if (inboxGrid.Rows.Count > 0)
                {
                    // Calling the handler directly shows the first message's text and attachments
                    // without waiting for a selection event.
                    inboxGrid.Rows[0].Activate();
                    inboxGrid_AfterSelectChange(this, null);
                }
            }
        }

        /// <summary>
        /// Returns the key stored in hisp and passed to every message call to the data store.
        /// </summary>
        protected abstract decimal getVendorTypeKey(MUClinicalDocuments MUClinicalDocumentsDS);

        /// <summary>
        /// Refetches the list for the current mailbox, then shows Sender in the inbox or Recipient
        /// in the outbox. The hidden column hands its width to the shown one, so if Sender is 200
        /// wide, switching to the outbox gives Recipient 200. Compose and Reply are enabled only
        /// for the inbox.
        /// </summary>
        private void OnMailboxTypeChange()
        {
            refreshMessageList();
            if (inboxGrid.DataSource == null)
            {
                return;
            }
            if (mMailboxType == MailboxType.Inbox)
            {
                tsbSwitch.Text = "Switch to Outbox";
                int recipientColumnWidth = inboxGrid.DisplayLayout.Bands[0].Columns["RECIPIENT"].Width;
                inboxGrid.DisplayLayout.Bands[0].Columns["RECIPIENT"].Hidden = true;
                inboxGrid.DisplayLayout.Bands[0].Columns["SENDER"].Hidden = false;
                inboxGrid.DisplayLayout.Bands[0].Columns["SENDER"].Width = recipientColumnWidth;
                tsbCompose.Enabled = true;
                tsbReply.Enabled = true;
            }
            else
            {
                tsbSwitch.Text = "Switch to Inbox";
                int senderColumnWidth = inboxGrid.DisplayLayout.Bands[0].Columns["SENDER"].Width;
                inboxGrid.DisplayLayout.Bands[0].Columns["SENDER"].Hidden = true;
                inboxGrid.DisplayLayout.Bands[0].Columns["RECIPIENT"].Hidden = false;
                inboxGrid.DisplayLayout.Bands[0].Columns["RECIPIENT"].Width = senderColumnWidth;
                tsbCompose.Enabled = false;
                tsbReply.Enabled = false;
            }
        }

        private void OnAllowComposeStateChange()
        {
            if (!AllowCompose)
            {
                if (tsbCompose != null)
                {
                    tsbCompose.Visible = false;
                    tsbReply.Visible = false;
                    tsbSwitch.Visible = false;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to turn a raw address into display text; used for the grid columns,
        /// the message header and the reply display name.
        /// </summary>
        protected virtual string formatSenderDisplayName(string sender)
        {
            return sender;
        }

        /// <summary>
        /// Hook that turns a raw sender string into the address used as a reply destination.
        /// </summary>
        protected virtual string convertToUniqueIdentifier(string sender)
        {
            return sender;
        }

        public MUClinicalDocuments MUClinicalDocumentsDS { get; set; }

        /// <summary>
        /// Shows the active row's message, taken from messageCache when prefetched, otherwise
        /// fetched now and cached; with no active row nothing changes. It is also called directly
        /// with a null event on construction and after refreshes and resizes.
        /// </summary>
        private void inboxGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            object messageKey = null;
            if (inboxGrid.ActiveRow != null)
            {
                messageKey = inboxGrid.ActiveRow.Cells["MESSAGE_KEY"].Value;
            }
            EMessage eMessage = null;
            if (messageKey != null)
            {
                // MESSAGE_KEY is a decimal column, so the boxed value unboxes to decimal; the data
                // store call takes it as int.
                decimal decMessageKey = (decimal)messageKey;
                if (messageCache.ContainsKey(decMessageKey))
                {
                    eMessage = messageCache[decMessageKey];
                }
                else
                {
                    eMessage = RISDataStore.getInstance().GetMessage(hisp, credentials, (int)decMessageKey);
                    // The background prefetch may have added the same id in the meantime, hence
                    // the re-check under the lock before Add.
                    lock (messageCache)
                    {
                        if (!messageCache.ContainsKey(decMessageKey))
                        {
                            messageCache.Add(decMessageKey, eMessage);
                        }
                    }
                }
                // Any open document preview is removed, since it belonged to the previous message.
                updateAttachments(eMessage.Attachments);
                updateText(eMessage);
                mCurrentMessage = eMessage;
                HidePreviewPanel();
            }
        }

        /// <summary>
        /// Writes the subject in 16 pt bold, then the sender and sent time in 8 pt, a blank line,
        /// and the body in 10 pt. Each font is set just before the text it styles.
        /// </summary>
        private void updateText(EMessage message)
        {
            messageContentTextBox.Clear();
            if (message == null) return;
            messageContentTextBox.SelectionFont = new Font(
                messageContentTextBox.SelectionFont.FontFamily,
                16,
                FontStyle.Bold);
            messageContentTextBox.AppendText(message.Subject + "\r\n");
            messageContentTextBox.SelectionFont = new Font(
                messageContentTextBox.SelectionFont.FontFamily,
                8,
                FontStyle.Regular);
            messageContentTextBox.AppendText("Sender: " + formatSenderDisplayName(message.From) + "\r\n");
            messageContentTextBox.SelectionFont = new Font(
                messageContentTextBox.SelectionFont.FontFamily,
                8,
                FontStyle.Regular);
            messageContentTextBox.AppendText("Sent on: " + message.SentOn.ToString() + "\r\n\r\n");
            messageContentTextBox.SelectionFont = new Font(
                messageContentTextBox.SelectionFont.FontFamily,
                10,
                FontStyle.Regular);
            messageContentTextBox.AppendText(message.TextBody);
        }

        /// <summary>
        /// Removes the previous labels, then lays out a header label and one bordered label per
        /// file name, left to right. A label wraps to a new row when it would pass the panel width
        /// minus the scroll bar reserve.
        /// </summary>
        private void updateAttachments(EAttachment[] eAttachment)
        {
            foreach (Label l in attachmentLabels.Keys)
            {
                // Labels are removed from whichever parent holds them; only the header label is
                // disposed here.
                l.Parent.Controls.Remove(l);
            }
            attachmentLabels = new Dictionary<Label, EAttachment>();
            if (attachmentsHeaderLabel != null)
            {
                attachmentsPanel.Controls.Remove(attachmentsHeaderLabel);
                attachmentsHeaderLabel.Dispose();
                attachmentsHeaderLabel = null;
            }
            Point pnt = new Point(INITIAL_ATTACHMENT_LABEL_X, 0);
            // A null list is treated as empty. With no attachments the panel height is 0, so the
            // header label added below is not visible.
            if (eAttachment == null)
            {
                eAttachment = new EAttachment[0];
            }
            if (eAttachment.Length == 0)
            {
                attachmentsPanel.Height = 0;
            }
            else
            {
                attachmentsPanel.Height = INITIAL_ATTACHMENT_PANEL_HEIGHT;
            }
            // Number of rows the panel has grown to; it starts at 1 for the first row.
            int moddedHeight = 1;
            Label label = new Label();
            label.AutoSize = true;
            label.Location = pnt;
            label.Text = "Attachments:";
            attachmentsHeaderLabel = label;
            attachmentsPanel.Controls.Add(label);
            // Same wrap test as the one for attachment labels below, applied to the header.
            if (label.Location.X + label.Width + ATTACHMENT_LABEL_SPACING > attachmentsPanel.Width - SCROLLBAR_WIDTH)
            {
                label.Location = new Point(INITIAL_ATTACHMENT_LABEL_X, label.Location.Y + INITIAL_ATTACHMENT_PANEL_HEIGHT);
                // Stop growing the panel once the maximum number of lines is reached.
                if (moddedHeight < MAX_LINES_OF_ATTACHMENTS)
                {
                    attachmentsPanel.Height = (label.Location.Y + label.Height) + ATTACHMENT_LABEL_SPACING;
                    moddedHeight++;
                }
            }

            // The next label starts one spacing to the right of this one, on the same row.
            pnt.X = label.Location.X + label.Size.Width + ATTACHMENT_LABEL_SPACING;
            pnt.Y = label.Location.Y;
            foreach (EAttachment eA in eAttachment)
            {
                label = new Label();
                label.AutoSize = true;
                label.BorderStyle = BorderStyle.FixedSingle;
                label.Location = pnt;
                label.Text = eA.FileName;
                label.ContextMenuStrip = AttachmentMenu;
                attachmentsPanel.Controls.Add(label);
                // With the panel 710 wide, the limit is 700: a label at x=650 with width 60 gives
                // 650+60+6=716, so it moves to x=7 and y+21. On the first wrap the panel becomes y
                // plus the label height plus 6 tall, and moddedHeight becomes 2.
                if (label.Location.X + label.Width + ATTACHMENT_LABEL_SPACING > attachmentsPanel.Width - SCROLLBAR_WIDTH)
                {
                    label.Location = new Point(INITIAL_ATTACHMENT_LABEL_X, label.Location.Y + INITIAL_ATTACHMENT_PANEL_HEIGHT);
                    // Stop growing the panel once the maximum number of lines is reached.
                    if (moddedHeight < MAX_LINES_OF_ATTACHMENTS)
                    {
                        attachmentsPanel.Height = (label.Location.Y + label.Height) + ATTACHMENT_LABEL_SPACING;
                        moddedHeight++;
                    }
                }
                // getTargetAttachment looks labels up in this map.
                attachmentLabels.Add(label, eA);
                pnt.X = label.Location.X + label.Size.Width + ATTACHMENT_LABEL_SPACING;
                pnt.Y = label.Location.Y;

            }
        }

        /// <summary>
        /// Fetches the current page of the current mailbox, ordered by time, and updates the totals
        /// and paging buttons. It returns a table whose columns the constructor and
        /// OnMailboxTypeChange address by name. If the service call throws, it tells the user, logs
        /// the error and returns null.
        /// </summary>
        public DataTable GetMessageList()
        {
            EMessages messages = null;
            try
            {
                messages = RISDataStore.getInstance().GetMessages(hisp, credentials,
                    mMailboxType, mCurrentPage, MESSAGES_PER_PAGE, "TIME");
            }
            catch (Exception ex)
            {
                MessageBoxCS.Show("Unable to connect to the HISP service", true);
                Logger.Log(147135, ex.ToString());
                return null;
            }
            mTotalMessages = messages.TotalMessages;
            mTotalPages = messages.TotalPages;
            updatePagingButtons();
            // Column order must match the object arrays added below: key, raw sender, display
            // sender, raw recipient, display recipient, subject, date.
            DataTable table = new DataTable();
            DataColumn column;

            column = new DataColumn("MESSAGE_KEY", typeof(decimal));
            table.Columns.Add(column);

            column = new DataColumn("ORIGINAL_SENDER_STRING", typeof(string));
            table.Columns.Add(column);

            column = new DataColumn("SENDER", typeof(string));
            column.Caption = "Sender";
            table.Columns.Add(column);

            column = new DataColumn("ORIGINAL_RECIPIENT_STRING", typeof(string));
            table.Columns.Add(column);

            column = new DataColumn("RECIPIENT", typeof(string));
            column.Caption = "Recipient";
            table.Columns.Add(column);

            column = new DataColumn("SUBJECT", typeof(string));
            column.Caption = "Subject";
            table.Columns.Add(column);

            column = new DataColumn("RECEIVE_DATE", typeof(DateTime));
            column.Caption = "Received Date";
            table.Columns.Add(column);

            // Only ids not yet cached are queued for the background prefetch.
            List<decimal> listOfMessages = new List<decimal>();
            foreach (EMessage m in messages.Messages)
            {
                table.Rows.Add(
                    new object[]
                    {
                        m.MessageID,
                        m.From,
                        formatSenderDisplayName(m.From),
                        m.To,
                        formatSenderDisplayName(m.To),
                        m.Subject,
                        m.CreateTime
                    });
                if (!messageCache.ContainsKey(m.MessageID))
                {
                    listOfMessages.Add(m.MessageID);
                }
            }
            // The prefetch runs off the UI thread so that later selections can be served from the
            // cache. An error in any fetch ends the loop and is logged; the continuation logs any
            // fault that escapes the task.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    foreach (decimal decMessageID in listOfMessages)
                    {
                        // Skips ids that the selection handler cached after the list was built.
                        if (!messageCache.ContainsKey(decMessageID))
                        {
                            EMessage eMessage = RISDataStore.getInstance().GetMessage(hisp, credentials, (int)decMessageID);
                            lock (messageCache)
                            {
                                if (!messageCache.ContainsKey(decMessageID))
                                {
                                    messageCache.Add(decMessageID, eMessage);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(125670, ex.ToString());
                }
            }).ContinueWith(
            (tsk) =>
            {
                System.Exception ex = tsk.Exception;
                Logger.Log(125670, "XDEVX" + Environment.NewLine + ex.ToString());
            }, TaskContinuationOptions.OnlyOnFaulted);
            return table;
        }

        /// <summary>
        /// Page Up is off on page 1 and Page Down on the last page. For example, with 3 total
        /// pages, page 3 disables Page Down and enables Page Up.
        /// </summary>
        private void updatePagingButtons()
        {
            if (mCurrentPage == 1) // first page
            {
                tsbPageUp.Enabled = false;
            }
            else
            {
                tsbPageUp.Enabled = true;
            }
            if (mCurrentPage == mTotalPages) // last page
            {
                tsbPageDown.Enabled = false;
            }
            else
            {
                tsbPageDown.Enabled = true;
            }
        }

        /// <summary>
        /// Finds the clicked attachment's document type and loads that type's stylesheet from the
        /// configuration store into a temp file. It then transforms the attachment XML into HTML
        /// and shows it in the preview panel; a type with no XSL file does nothing.
        /// </summary>
        private void previewMenuItem_Click(object sender, EventArgs e)
        {
            EAttachment eAttachment = getTargetAttachment(sender);


            MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow myDocumentType = getDocumentType(eAttachment.Content);
            if (myDocumentType == null || myDocumentType.IsXSL_FILENull()) return;
            string fileName = myDocumentType.XSL_FILE;
            byte[] XSL_FILE = RISDataStore.getInstance().getConfigurationFile(fileName, -1);
            // XslCompiledTransform.Load is given a path here, so the stylesheet bytes pass through
            // a temporary file.
            string fullFilePath = Path.GetTempFileName();
            File.WriteAllBytes(fullFilePath, XSL_FILE);

            string stringToRead = eAttachment.Content;
            // The content is encoded as UTF-8 bytes for the XmlReader.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(stringToRead);
            //Write out HTML
            StringBuilder sb = new StringBuilder();
            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(fullFilePath, XsltSettings.TrustedXslt, new XmlUrlResolver());
            transform.Transform(XmlReader.Create(new MemoryStream(byteArray)), XmlWriter.Create(new StringWriter(sb)));
            string html = sb.ToString();
            displayPreviewInPanel(html);
        }

        /// <summary>
        /// previewPanel is added to messageBodyPanel, filled, and raised above the text box;
        /// HidePreviewPanel removes it again.
        /// </summary>
        private void displayPreviewInPanel(string html)
        {
            documentPreviewBrowser.DocumentText = html;
            messageBodyPanel.Controls.Add(previewPanel);
            previewPanel.Dock = DockStyle.Fill;
            previewPanel.BringToFront();
            messageContentTextBox.SendToBack();
            previewPanel.Show();
        }

        /// <summary>
        /// Embeds the shared patient search control in a borderless child form inside
        /// messageBodyPanel, above the message text. Its selection, cancel, row change and menu
        /// click events are wired to finish the upload or close the form.
        /// </summary>
        private void uploadMenuItem_Click(object sender, EventArgs e)
        {
            mCurrentAttachment = getTargetAttachment(sender);
            BasePatientSearchControl control = PatientSearchManager.Instance.getControl();
            // TopLevel false lets the form be added as a child control of the panel.
            mSearchForm = new RISForm();
            mSearchForm.Controls.Add(control);
            mSearchForm.AcceptButton = control.btnSearch;
            mSearchForm.TopLevel = false;
            mSearchForm.ShowInTaskbar = false;
            mSearchForm.ControlBox = false;
            control.Parent = mSearchForm;
            control.CancelButton = true;
            mSearchForm.Dock = DockStyle.Fill;
            control.Dock = DockStyle.Fill;
            mSearchForm.AutoScaleMode = AutoScaleMode.None;
            mSearchForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            control.AutoScaleMode = AutoScaleMode.None;
            control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            messageBodyPanel.Controls.Add(mSearchForm);
            messageContentTextBox.SendToBack();
            mSearchForm.BringToFront();
            mSearchForm.FormBorderStyle = FormBorderStyle.None;
            mSearchForm.Show();

            // A selected patient triggers patientSelected, which files mCurrentAttachment against
            // that patient.
            EventHelper.RegisterEvent(control, "PatientSelected", new DataSetContainerDelegate(patientSelected));
            control.ClearSearchCriteria();
            control.ClearResults();
            // Unlike DWCs, don't require matched patientKeys, naming, personKey, etc.
            control.AllowPersonAsPatient = true;

            EventHelper.RegisterEvent(control, "CancelClicked", new EventHandler(mSearchControl_CancelClicked));
            // We also have to get rid of it when a new message is selected.
            EventHelper.RegisterEvent(inboxGrid, "AfterRowActivate", new EventHandler(mSearchControl_CancelClicked));
            // We also have to get rid of it when an attachment menu item is clicked.
            EventHelper.RegisterEvent(AttachmentMenu, "ItemClicked", new ToolStripItemClickedEventHandler(mSearchControl_AttachmentMenuItemClicked));
        }

        private void mSearchControl_CancelClicked(object sender, System.EventArgs e)
        {
            closeSearchForm();
        }

        /// <summary>
        /// Closes the search form when another attachment menu item is clicked while the form is
        /// shown.
        /// </summary>
        private void mSearchControl_AttachmentMenuItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            if (mSearchForm != null && mSearchForm.Visible)
            {
                mSearchControl_CancelClicked(sender, e);
            }
        }
        
        /// <summary>
        /// Parses the attachment as a clinical document for the selected person and determines its
        /// type; if either step fails it returns and leaves the search form open. Otherwise it
        /// builds one document row linked to the patient, the message's sent time and its subject,
        /// uploads it, reports the result and closes the search form.
        /// </summary>
        private void patientSelected(object sender, DataSetContainer aContext)
        {
            MUClinicalDocumentDS documentDS = new MUClinicalDocumentDS();
            MUClinicalDocument document = new MUClinicalDocument(aContext.patientDetail.PERSON[0]);
            if (!document.InitializeFromXML(mCurrentAttachment.FileName, mCurrentAttachment.Content))
            {
                return;
            }
            MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow documentType = getDocumentType(mCurrentAttachment.Content);
            if (documentType == null)
            {
                return;
            }
            MUClinicalDocumentDS.MU_CLINICAL_DOCUMENTRow docRow = (MUClinicalDocumentDS.MU_CLINICAL_DOCUMENTRow)documentDS.MU_CLINICAL_DOCUMENT.NewRow();
            docRow.CLINICAL_DOCUMENT = mCurrentAttachment.Content;
            docRow.CLINICAL_DOCUMENT_TYPE = null;
            docRow.TYPE = documentType.MU_CLINICAL_DOCUMENT_TYPE_KEY;
            docRow.PATIENT_PERSON_KEY = aContext.patientDetail.PATIENT[0].PATIENT_PERSON_KEY;
            docRow.DATE_CREATED = DateTime.Now;
            docRow.DATE_RECEIVED = mCurrentMessage.SentOn;
            docRow.DESCRIPTION = mCurrentMessage.Subject;
            // SOURCE takes the vendor type from the GUI configuration.
            docRow.SOURCE = GUIConfiguration.getInstance().HISPVendorType;
            documentDS.MU_CLINICAL_DOCUMENT.Rows.Add(docRow);
            UploadMUClinicalDocumentResult result = RISDataStore.getInstance().UploadMUClinicalDocument(documentDS);
            if (result.UploadProcessSuccessful)
            {
                MessageBoxCS.Show("Document successfully uploaded");
            }
            else
            {
                MessageBoxCS.Show(result.ErrorMessage);
            }
            closeSearchForm();
        }

        /// <summary>
        /// Also clears mCurrentAttachment, so the next upload must set it again through
        /// uploadMenuItem_Click.
        /// </summary>
        private void closeSearchForm()
        {
            messageBodyPanel.Controls.Remove(mSearchForm);
            mSearchForm = null;
            mCurrentAttachment = null;
        }

        /// <summary>
        /// Determines the Control that the ContextMenuStrip / ToolStripMenuItem is pointing to.
        /// </summary>
        /// <param name="sender">The ToolStripMenuItem or ContextMenuStrip</param>
        /// <returns>ToolStripMenuItem's / ContextMenuStrip's / Label's null if nonexistant.</returns>
        private Control getSourceLabel(object sender)
        {
            ContextMenuStrip source = null;
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi == null)
            {
                source = sender as ContextMenuStrip;
            }
            else
            {
                source = tsmi.Owner as ContextMenuStrip;
            }
            if (source == null) return null;
            return source.SourceControl;
        }

        /// <summary>
        /// Returns null when the menu's source is not a label. The label must be one created by
        /// updateAttachments, or the dictionary indexer throws.
        /// </summary>
        private EAttachment getTargetAttachment(object sender)
        {
            Control Label = getSourceLabel(sender);
            if (Label == null) return null;
            Label target = Label as Label;
            if (target == null) return null;
            return attachmentLabels[target];
        }

        /// <summary>
        /// Parses Content as XML and picks a document type row. A ContinuityOfCareRecord root maps
        /// to the row with CODE "CCR". A ClinicalDocument root maps to the inbound, active row
        /// whose LOINC_CODE equals the code attribute of the root's code child in the default
        /// namespace. Any other root, or no match, shows a warning and returns null.
        /// </summary>
        private MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow getDocumentType(string Content)
        {
            MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow MU_CLINICAL_DOCUMENT_TYPERow = null;
            MUClinicalDocuments MUClinicalDocumentsDS = new MUClinicalDocuments();
            MUClinicalDocumentsDS = (MUClinicalDocuments)RISDataStore.getInstance().getLookupTable((MUClinicalDocumentsDS.DataSetName));
            try
            {
                // The string is written to a memory stream with the StreamWriter's default UTF-8
                // encoding, then rewound so XmlReader reads it from the start.
                var MyMemoryStream = new System.IO.MemoryStream();
                var writer = new System.IO.StreamWriter(MyMemoryStream);
                writer.Write(Content);
                writer.Flush();
                MyMemoryStream.Position = 0;

                var HL7V3xmlEntity = System.Xml.XmlReader.Create(MyMemoryStream);
                var xmlEntityListelem = System.Xml.Linq.XElement.Load(HL7V3xmlEntity);
                var namespaceman = new System.Xml.XmlNamespaceManager(HL7V3xmlEntity.NameTable);
                // The default namespace gets the prefix defaultNS because XPath cannot address
                // elements in a default namespace without a prefix.
                namespaceman.AddNamespace("defaultNS", xmlEntityListelem.GetDefaultNamespace().NamespaceName);

                if (xmlEntityListelem.Name.LocalName == "ContinuityOfCareRecord")
                {
                    MU_CLINICAL_DOCUMENT_TYPERow = MUClinicalDocumentsDS.MU_CLINICAL_DOCUMENT_TYPE.Select().Cast<MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow>().SingleOrDefault(dr => dr.CODE == "CCR");
                }
                else if (xmlEntityListelem.Name.LocalName == "ClinicalDocument")
                {
                    string LOINCCode = System.Xml.XPath.Extensions.XPathSelectElement(xmlEntityListelem, "defaultNS:code", namespaceman).Attribute("code").Value;
                    // SingleOrDefault throws when two rows match. That, a parse error, or a
                    // missing code element all land in the catch below, which shows the exception
                    // and returns null.
                    MU_CLINICAL_DOCUMENT_TYPERow = MUClinicalDocumentsDS.MU_CLINICAL_DOCUMENT_TYPE.Select().Cast<MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow>().SingleOrDefault(dr => dr.IsLOINC_CODENull() == false && dr.LOINC_CODE == LOINCCode
                        && dr.INBOUND.Equals(@"Y", StringComparison.CurrentCultureIgnoreCase) && dr.ACTIVE.Equals(@"Y", StringComparison.CurrentCultureIgnoreCase));
                }
                if (MU_CLINICAL_DOCUMENT_TYPERow == null)
                {
                    MessageBoxCS.Show(this, "Failed to determine clinical document type.", "Inbox",
                        MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Warning);
                }
            }
            catch (System.Exception ex)
            {
                MessageBoxCS.ShowException(this, ex, "Inbox", "Failed to load clinical document type.");
            }
            return MU_CLINICAL_DOCUMENT_TYPERow;
        }

        /// <summary>
        /// Returns the inbound, active document types, or null when the lookup table is not loaded.
        /// </summary>
        private MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow[] getDocumentTypes()
        {
            MUClinicalDocuments MUCD = (MUClinicalDocuments)RISDataStore.getInstance().getLookupTable("MUCLINICALDOCUMENTS");
            if (MUCD == null) return null;
            DataRow[] result = MUCD.MU_CLINICAL_DOCUMENT_TYPE.Select(MUCD.MU_CLINICAL_DOCUMENT_TYPE.INBOUNDColumn.ColumnName
                    + @" = 'Y' AND " + MUCD.MU_CLINICAL_DOCUMENT_TYPE.ACTIVEColumn.ColumnName + @"='Y'");
            return (MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow[])result;
        }

        /// <summary>
        /// Shows the type selection dialog modally and returns the row chosen in it.
        /// </summary>
        private MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow displayChooseDocumentTypeDialog(
            MUClinicalDocuments.MU_CLINICAL_DOCUMENT_TYPERow[] MU_CLINICAL_DOCUMENT_TYPERow)
        {
            DocumentTypeSelectionDialog f = new Velneto.LandeTor.UI.Main_Components.Inbox.DocumentTypeSelectionDialog(MU_CLINICAL_DOCUMENT_TYPERow);
            f.ShowDialog();
            return f.SelectedRow;
        }

        /// <summary>
        /// Returns the login credentials passed to every data store call; null makes the
        /// constructor close the form.
        /// </summary>
        protected abstract string[] getLoginCredentials();

        /// <summary>
        /// Restores the label's normal colours when the menu closes; AttachmentMenu_Opening, wired
        /// to Opened, highlights the label while the menu is shown.
        /// </summary>
        private void AttachmentMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            Control Label = getSourceLabel(sender);
            Label.BackColor = System.Drawing.Color.Transparent;
            Label.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        private void AttachmentMenu_Opening(object sender, EventArgs e)
        {
            Control Label = getSourceLabel(sender);
            Label.BackColor = System.Drawing.SystemColors.Highlight;
            Label.ForeColor = System.Drawing.SystemColors.HighlightText;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            HidePreviewPanel();
        }

        /// <summary>
        /// Removes previewPanel from the body panel; displayPreviewInPanel adds it back for the
        /// next preview.
        /// </summary>
        private void HidePreviewPanel()
        {
            messageBodyPanel.Controls.Remove(previewPanel);
        }

        /// <summary>
        /// The paging buttons change mCurrentPage and refetch; updatePagingButtons disables them at
        /// the ends of the page range.
        /// </summary>
        private void tsbPageDown_Click(object sender, EventArgs e)
        {
            mCurrentPage++;
            refreshMessageList();
        }

        private void tsbPageUp_Click(object sender, EventArgs e)
        {
            mCurrentPage--;
            refreshMessageList();
        }

        private void refreshMessageList()
        {
            inboxGrid.DataSource = GetMessageList();
            if (inboxGrid.DataSource == null)
            {
                return;
            }
            // Select the first row, if there is one.
            if (inboxGrid.Rows.Count > 0) inboxGrid.Rows[0].Activate();

            inboxGrid_AfterSelectChange(this, null);
        }

        /// <summary>
        /// Re-running the selection handler rebuilds the attachment labels so their wrapping fits
        /// the new width; it also redraws the text and closes any preview.
        /// </summary>
        private void Inbox_Resize(object sender, EventArgs e)
        {
            inboxGrid_AfterSelectChange(sender, null);
        }

        /// <summary>
        /// Sends a new message built from the compose dialog, but only when the dialog closes with
        /// OK; determineDestination is passed to the dialog as its destination callback.
        /// </summary>
        private void tsbCompose_Click(object sender, EventArgs e)
        {
            Compose f = new Compose(determineDestination);
            DialogResult result = f.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                EMessage eMessage = new EMessage();
                eMessage.To = f.To;
                eMessage.TextBody = f.Content;
                eMessage.Subject = f.Subject;
                RISDataStore.getInstance().SendMessage(hisp, credentials, eMessage);
            }
        }

        /// <summary>
        /// The default destination callback returns empty details; subclasses may override it.
        /// </summary>
        protected virtual Compose.DestinationDetails determineDestination(object sender, EventArgs e)
        {
            return new Compose.DestinationDetails();
        }

        /// <summary>
        /// Replies to the grid's current row. Its display sender names the recipient, and its raw
        /// sender, converted by convertToUniqueIdentifier, becomes the destination. The message on
        /// screen is also passed to the dialog.
        /// </summary>
        private void tsbReply_Click(object sender, EventArgs e)
        {
            if (inboxGrid.Rows.Count == 0)
            {
                MessageBoxCS.Show("No valid message has been chosen.");
            }
            else
            {
                Compose.DestinationDetails dDest = new Compose.DestinationDetails();
                // The current row comes from the binding context of the grid's data table.
                DataRowView drgv = inboxGrid.BindingContext[inboxGrid.DataSource].Current as DataRowView;
                if (drgv != null)
                {
                    dDest.DisplayName = formatSenderDisplayName(drgv["SENDER"].ToString());
                    dDest.Destination = convertToUniqueIdentifier(drgv["ORIGINAL_SENDER_STRING"].ToString());
                    Compose f = new Compose(determineDestination, dDest, mCurrentMessage);
                    DialogResult result = f.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        EMessage eMessage = new EMessage();
                        eMessage.To = f.To;
                        eMessage.TextBody = f.Content;
                        eMessage.Subject = f.Subject;
                        RISDataStore.getInstance().SendMessage(hisp, credentials, eMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles between Inbox and Outbox and reloads through OnMailboxTypeChange; the page
        /// number is kept.
        /// </summary>
        private void tsbSwitch_Click(object sender, EventArgs e)
        {
            if (mMailboxType == MailboxType.Inbox)
            {
                mMailboxType = MailboxType.Outbox;
            }
            else
            {
                mMailboxType = MailboxType.Inbox;
            }
            OnMailboxTypeChange();
        }

        /// <summary>
        /// Refresh always returns to page 1.
        /// </summary>
        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            mCurrentPage = 1;
            refreshMessageList();
        }

        /// <summary>
        /// Controls created in InitializeComponent; components owns AttachmentMenu, so Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.UltraWinGrid.UltraGrid inboxGrid;
        private System.Windows.Forms.RichTextBox messageContentTextBox;
        private System.Windows.Forms.Panel attachmentsPanel;
        private System.Windows.Forms.ContextMenuStrip AttachmentMenu;
        private System.Windows.Forms.ToolStripMenuItem previewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadMenuItem;
        private System.Windows.Forms.Panel messageBodyPanel;
        private System.Windows.Forms.Panel previewPanel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.WebBrowser documentPreviewBrowser;
        private NonMirroredPanel inboxPanel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbPageDown;
        private System.Windows.Forms.ToolStripButton tsbPageUp;
        private System.Windows.Forms.ToolStripButton tsbCompose;
        private System.Windows.Forms.ToolStripButton tsbReply;
        private System.Windows.Forms.ToolStripButton tsbSwitch;
        private System.Windows.Forms.ToolStripButton tsbRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a horizontal split with the toolbar and grid above, and below it the
        /// attachment panel docked to the top over the message body. The body holds the hidden
        /// preview panel and the read-only text box. Menu, button, toolbar and resize handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RISMailClient));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.inboxPanel = new NonMirroredPanel();
            this.inboxGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbPageDown = new System.Windows.Forms.ToolStripButton();
            this.tsbPageUp = new System.Windows.Forms.ToolStripButton();
            this.tsbCompose = new System.Windows.Forms.ToolStripButton();
            this.tsbReply = new System.Windows.Forms.ToolStripButton();
            this.tsbSwitch = new System.Windows.Forms.ToolStripButton();
            this.messageBodyPanel = new System.Windows.Forms.Panel();
            this.previewPanel = new System.Windows.Forms.Panel();
            this.closeButton = new System.Windows.Forms.Button();
            this.documentPreviewBrowser = new System.Windows.Forms.WebBrowser();
            this.messageContentTextBox = new System.Windows.Forms.RichTextBox();
            this.attachmentsPanel = new System.Windows.Forms.Panel();
            this.AttachmentMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.previewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.inboxPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.inboxGrid)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.messageBodyPanel.SuspendLayout();
            this.previewPanel.SuspendLayout();
            this.AttachmentMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.inboxPanel);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.messageBodyPanel);
            this.splitContainer1.Panel2.Controls.Add(this.attachmentsPanel);
            this.splitContainer1.Size = new System.Drawing.Size(710, 629);
            this.splitContainer1.SplitterDistance = 294;
            this.splitContainer1.TabIndex = 0;
            // 
            // inboxPanel
            // 
            this.inboxPanel.Controls.Add(this.inboxGrid);
            this.inboxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inboxPanel.Location = new System.Drawing.Point(0, 25);
            this.inboxPanel.Name = "inboxPanel";
            this.inboxPanel.Size = new System.Drawing.Size(710, 269);
            this.inboxPanel.TabIndex = 27;
            // 
            // inboxGrid
            // 
            this.inboxGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.inboxGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.inboxGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.inboxGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.inboxGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.inboxGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.inboxGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.inboxGrid.DisplayLayout.Override.CellPadding = 0;
            this.inboxGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.inboxGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.inboxGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.inboxGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.inboxGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.inboxGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.inboxGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inboxGrid.Location = new System.Drawing.Point(0, 0);
            this.inboxGrid.Name = "inboxGrid";
            this.inboxGrid.Size = new System.Drawing.Size(710, 269);
            this.inboxGrid.TabIndex = 25;
            this.inboxGrid.Text = "ultraGrid1";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbPageDown,
            this.tsbPageUp,
            this.tsbCompose,
            this.tsbReply,
            this.tsbSwitch,
            this.tsbRefresh});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(710, 25);
            this.toolStrip1.TabIndex = 26;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbPageDown
            // 
            this.tsbPageDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbPageDown.AutoSize = false;
            this.tsbPageDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageDown.Image = global::Velneto.LandeTor.UI.Properties.Resources.arrow_down;
            this.tsbPageDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsbPageDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbPageDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageDown.Name = "tsbPageDown";
            this.tsbPageDown.Size = new System.Drawing.Size(22, 22);
            this.tsbPageDown.Text = "Next Page";
            this.tsbPageDown.Click += new System.EventHandler(this.tsbPageDown_Click);
            // 
            // tsbPageUp
            // 
            this.tsbPageUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbPageUp.AutoSize = false;
            this.tsbPageUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageUp.Image = global::Velneto.LandeTor.UI.Properties.Resources.arrow_up;
            this.tsbPageUp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbPageUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageUp.Name = "tsbPageUp";
            this.tsbPageUp.Size = new System.Drawing.Size(22, 22);
            this.tsbPageUp.Text = "Previous Page";
            this.tsbPageUp.Click += new System.EventHandler(this.tsbPageUp_Click);
            // 
            // tsbCompose
            // 
            this.tsbCompose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbCompose.Image = ((System.Drawing.Image)(resources.GetObject("tsbCompose.Image")));
            this.tsbCompose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCompose.Name = "tsbCompose";
            this.tsbCompose.Size = new System.Drawing.Size(62, 22);
            this.tsbCompose.Text = "Compose";
            this.tsbCompose.Click += new System.EventHandler(this.tsbCompose_Click);
            // 
            // tsbReply
            // 
            this.tsbReply.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbReply.Image = ((System.Drawing.Image)(resources.GetObject("tsbReply.Image")));
            this.tsbReply.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbReply.Name = "tsbReply";
            this.tsbReply.Size = new System.Drawing.Size(40, 22);
            this.tsbReply.Text = "Reply";
            this.tsbReply.Click += new System.EventHandler(this.tsbReply_Click);
            // 
            // tsbSwitch
            // 
            this.tsbSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbSwitch.Image = ((System.Drawing.Image)(resources.GetObject("tsbSwitch.Image")));
            this.tsbSwitch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSwitch.Name = "tsbSwitch";
            this.tsbSwitch.Size = new System.Drawing.Size(46, 22);
            this.tsbSwitch.Text = "Switch";
            this.tsbSwitch.Click += new System.EventHandler(this.tsbSwitch_Click);
            // 
            // messageBodyPanel
            // 
            this.messageBodyPanel.Controls.Add(this.previewPanel);
            this.messageBodyPanel.Controls.Add(this.messageContentTextBox);
            this.messageBodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageBodyPanel.Location = new System.Drawing.Point(0, 21);
            this.messageBodyPanel.Name = "messageBodyPanel";
            this.messageBodyPanel.Size = new System.Drawing.Size(710, 310);
            this.messageBodyPanel.TabIndex = 2;
            // 
            // previewPanel
            // 
            this.previewPanel.Controls.Add(this.closeButton);
            this.previewPanel.Controls.Add(this.documentPreviewBrowser);
            this.previewPanel.Location = new System.Drawing.Point(96, 33);
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Size = new System.Drawing.Size(215, 164);
            this.previewPanel.TabIndex = 26;
            this.previewPanel.Visible = false;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.Location = new System.Drawing.Point(137, 138);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // documentPreviewBrowser
            // 
            this.documentPreviewBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.documentPreviewBrowser.Location = new System.Drawing.Point(0, 0);
            this.documentPreviewBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.documentPreviewBrowser.Name = "documentPreviewBrowser";
            this.documentPreviewBrowser.Size = new System.Drawing.Size(215, 132);
            this.documentPreviewBrowser.TabIndex = 0;
            // 
            // messageContentTextBox
            // 
            this.messageContentTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageContentTextBox.Location = new System.Drawing.Point(0, 0);
            this.messageContentTextBox.Name = "messageContentTextBox";
            this.messageContentTextBox.ReadOnly = true;
            this.messageContentTextBox.Size = new System.Drawing.Size(710, 310);
            this.messageContentTextBox.TabIndex = 0;
            this.messageContentTextBox.Text = "";
            // 
            // attachmentsPanel
            // 
            this.attachmentsPanel.AutoScroll = true;
            this.attachmentsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.attachmentsPanel.Location = new System.Drawing.Point(0, 0);
            this.attachmentsPanel.Name = "attachmentsPanel";
            this.attachmentsPanel.Size = new System.Drawing.Size(710, 21);
            this.attachmentsPanel.TabIndex = 1;
            // 
            // AttachmentMenu
            // 
            this.AttachmentMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previewMenuItem,
            this.uploadMenuItem});
            this.AttachmentMenu.Name = "contextMenuStrip1";
            this.AttachmentMenu.ShowImageMargin = false;
            this.AttachmentMenu.Size = new System.Drawing.Size(91, 48);
            this.AttachmentMenu.Text = "Attachment Actions";
            this.AttachmentMenu.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.AttachmentMenu_Closing);
            this.AttachmentMenu.Opened += new System.EventHandler(this.AttachmentMenu_Opening);
            // 
            // previewMenuItem
            // 
            this.previewMenuItem.Name = "previewMenuItem";
            this.previewMenuItem.Size = new System.Drawing.Size(90, 22);
            this.previewMenuItem.Text = "Preview";
            this.previewMenuItem.Click += new System.EventHandler(this.previewMenuItem_Click);
            // 
            // uploadMenuItem
            // 
            this.uploadMenuItem.Name = "uploadMenuItem";
            this.uploadMenuItem.Size = new System.Drawing.Size(90, 22);
            this.uploadMenuItem.Text = "Upload";
            this.uploadMenuItem.Click += new System.EventHandler(this.uploadMenuItem_Click);
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRefresh.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh;
            this.tsbRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Size = new System.Drawing.Size(23, 22);
            this.tsbRefresh.Text = "Refresh";
            this.tsbRefresh.ToolTipText = "Refresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // RISMailClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(710, 629);
            this.Controls.Add(this.splitContainer1);
            this.Name = "RISMailClient";
            this.Text = "Inbox";
            this.Resize += new System.EventHandler(this.Inbox_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.inboxPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.inboxGrid)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.messageBodyPanel.ResumeLayout(false);
            this.previewPanel.ResumeLayout(false);
            this.AttachmentMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
