/*
 * Searches past instant-messaging chats by participant, patient and date range, lists each
 * matching chat as a grid row and reopens the chats the user selects. The constructor binds the
 * grid to m_resultsList, and Load then arranges its columns and resets every criterion through
 * btnClear_Click. The patient dialog fills m_patientKey, and the user search box supplies
 * m_participantKeySearch when Search runs. Search sends both keys and the dates to the
 * GetHistoryByCriteria OData function, keeps the status ("S") messages in
 * m_statusMessagesResultsList and builds one ChatResultDisplay row from each. Open Chat and a row
 * double-click map the selected rows back to those stored status messages and hand them to
 * RISChatController.
 */
using Infragistics.Win.UltraWinGrid;
using InstantMessageServices.Common.Enums;
using InstantMessageServices.Models;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Skybound.AutoComplete;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    /// <summary>
    /// A form that contains the user search and its results
    /// </summary>
    public partial class HistoryForm : RISForm
    {
        #region fields
        /// <summary>
        /// an error message that tell the user a given person doesnt have a user in ris
        /// </summary>
        private string PATIENT_SEARCH_ERROR_MESSAGE = GUIIntercept.ApplyTranslation("Selected person doesnt have user in RIS");
        /// <summary>
        /// a list of status messages , that with the identical chatInstanceId
        /// </summary>
        public List<InstantMessage> m_statusMessagesResultsList = new List<InstantMessage>();
        /// <summary>
        /// the patient key in the RIS
        /// </summary>
        public Decimal m_patientKey = 0;
        /// <summary>
        /// the PersonKey of the selected person
        /// </summary>
        public Decimal m_participantKeySearch = 0;
        /// <summary>
        /// The Results to display
        /// </summary>
        public BindingList<ChatResultDisplay> m_resultsList = new BindingList<ChatResultDisplay>();
        /// <summary>
        /// The loading picture laid over the results panel while a search runs; SetLoadingGif
        /// creates it and RemoveLoadingGif removes it and sets this back to null.
        /// </summary>
        private PictureBox m_ContactsLoadingInProgress = null;
        #endregion fields

        #region overrides

        /// <summary>
        /// Constructor
        /// </summary>
        public HistoryForm()
        {
            // Builds the designer controls; every statement below reads or changes them, so it has
            // to run first.
            InitializeComponent();

            //translations
            labelPatientNameAndPrimaryID.Text = GUIIntercept.ApplyTranslation("Patient Name And Primary ID");
            // These overwrite the designer's fixed texts with translated ones. btnClear_Click
            // later restores the patient label to the same translated text.
            labelSearchChatHistoryTitle.Text = GUIIntercept.ApplyTranslation("Search Chat History");
            labelSearchFrom.Text = GUIIntercept.ApplyTranslation("Search from");
            labelSearchTo.Text = GUIIntercept.ApplyTranslation("Search to");
            btnOpenChat.Text = GUIIntercept.ApplyTranslation("Open Chat");
            btnClear.Text = GUIIntercept.ApplyTranslation("Clear");
            this.Text = GUIIntercept.ApplyTranslation("Search History");
            groupBoxSearchParticipant.Text = GUIIntercept.ApplyTranslation("Participant Search");
            groupBoxPatientSearch.Text = GUIIntercept.ApplyTranslation("Patient Search");
            groupBoxSearchByDate.Text = GUIIntercept.ApplyTranslation("Search by Date");
            btnSearch.Text = GUIIntercept.ApplyTranslation("Search");
            lblChatResults.Text = GUIIntercept.ApplyTranslation("Chat Results");
            lblNoRowsToDisplay.Text = GUIIntercept.ApplyTranslation("There are no rows to display at this time");


            //Hide the no rows
            lblNoRowsToDisplay.Visible = false;
            // The label shares panelOfUltraGrid with the grid, which fills the panel, so sending
            // it to the back keeps the grid on top until a search finds no chats.
            lblNoRowsToDisplay.SendToBack();

            //set the user search panel
            txtSearchUserPanel.TypeAheadEnabled = true;
            // The designer initialises components to null and does not create it in
            // InitializeComponent, so a container is made here. Dispose only disposes components
            // when it is not null, so creating it lets the form dispose the AutoCompleteManager
            // registered with it.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            ((System.Windows.Forms.TextBox)txtSearchUserPanel).AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            // Runs after the AutoCompleteMode line above, which replaces the designer's
            // SuggestAppend with Suggest.
            m_AutoCompleteManager = new AutoCompleteManager(components);
            txtSearchUserPanel.SpecialKeyHandling = "PERSON_KEY";
            txtSearchUserPanel.Focus();


            // Today is midnight of the current day, so the default range starts at the beginning
            // of yesterday.
            dateTimePickerFrom.Value = DateTime.Today.AddDays(-1);

            // data bind the grid
            this.ugChatResults.DataBind();
            // The grid's columns come from the properties of the bound ChatResultDisplay list, so
            // the column lookups by name below only work after this assignment.
            this.ugChatResults.DataSource = m_resultsList;

            //hide chatId
            this.ugChatResults.DisplayLayout.Bands[0].Columns["ChatId"].Hidden = true;

            //.Net 4.0 fix for StartDate and EndDate, they are not editable
            ugChatResults.DisplayLayout.Bands[0].Columns["StartDate"].CellActivation = Activation.Disabled;
            ugChatResults.DisplayLayout.Bands[0].Columns["EndDate"].CellActivation = Activation.Disabled;

            //Add tool tips
            ToolTip TPBtnOpenChat = new ToolTip();
            // A new ToolTip is created here for the Open Chat button, with translated text.
            string toolTipTextBtnOpenChat = GUIIntercept.ApplyTranslation("Restore the selected chats, and open them in the chat window");
            TPBtnOpenChat.SetToolTip(this.btnOpenChat, toolTipTextBtnOpenChat);
        }

        #endregion overrides

        #region Event Handlers

        /// <summary>
        /// Sets the form colour and the column order, widths and captions of the bound grid, then
        /// resets all search criteria and results by calling btnClear_Click.
        /// </summary>
        private void HistoryForm_Load(object sender, EventArgs e)
        {

            this.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
            // In right-to-left layout the order is mirrored, with StartDate at position 4 and
            // Study at 0, so the date columns appear on the right.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                ugChatResults.DisplayLayout.Bands[0].Columns["StartDate"].Header.VisiblePosition = 4;
                ugChatResults.DisplayLayout.Bands[0].Columns["EndDate"].Header.VisiblePosition = 3;
                ugChatResults.DisplayLayout.Bands[0].Columns["Participants"].Header.VisiblePosition = 2;
                ugChatResults.DisplayLayout.Bands[0].Columns["Subject"].Header.VisiblePosition = 1;
                ugChatResults.DisplayLayout.Bands[0].Columns["Study"].Header.VisiblePosition = 0;
            }
            else
            {
                // Left-to-right only moves Subject and Study to positions 5 and 6, behind the
                // columns set up in the designer, and leaves the other positions as they are.
                ugChatResults.DisplayLayout.Bands[0].Columns["Subject"].Header.VisiblePosition = 5;
                ugChatResults.DisplayLayout.Bands[0].Columns["Study"].Header.VisiblePosition = 6;
            }

            // define the grid's layout
            this.ugChatResults.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            // AutoFitStyle.ResizeAllColumns, set below, resizes all columns to fill the grid
            // width, so these values are starting widths rather than fixed sizes.
            this.ugChatResults.DisplayLayout.Bands[0].Columns["StartDate"].Width = 95;
            this.ugChatResults.DisplayLayout.Bands[0].Columns["EndDate"].Width = 95;
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Participants"].Width = 200;
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Subject"].Width = 200;
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Study"].Width = 200;
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Participants"].Header.Caption = GUIIntercept.ApplyTranslation("Participants");
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Subject"].Header.Caption = GUIIntercept.ApplyTranslation("Subject");
            this.ugChatResults.DisplayLayout.Bands[0].Columns["Study"].Header.Caption = GUIIntercept.ApplyTranslation("Study");
            this.ugChatResults.DisplayLayout.Bands[0].Columns["StartDate"].Header.Caption = GUIIntercept.ApplyTranslation("Start Date");
            this.ugChatResults.DisplayLayout.Bands[0].Columns["EndDate"].Header.Caption = GUIIntercept.ApplyTranslation("End Date");

            //card view definitions
            this.ugChatResults.DisplayLayout.Bands[0].CardSettings.AutoFit = true;
            this.ugChatResults.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            this.ugChatResults.DisplayLayout.ViewStyle = ViewStyle.SingleBand;

            // btnClear_Click does not read its arguments, so passing nulls is enough. It also sets
            // the To picker to the current time, which the constructor leaves unset.
            btnClear_Click(null, null);
        }

        /// <summary>
        /// search for a patient in the system
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearchPatient_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnSearchPatient_Click start");

            // The using block disposes the dialog after ShowDialog returns; the callback runs
            // while the dialog is still open.
            using (PatientSearchForm searchForm = new PatientSearchForm())
            {
                // Called with the dataset of the chosen patient. It only updates m_patientKey and
                // the label when the data passes the check below, so a rejected choice keeps the
                // previous patient key.
                searchForm.PatientSelectedAction += (DataSetContainer aDSC) =>
                {
                    // A person is accepted when the dataset and its patient detail exist, there is
                    // at least one PERSON row whose PERSON_KEY is not -1, and there is at least
                    // one patient ID. The first ID in the list is shown as the primary one.
                    if ((aDSC != null) && (aDSC.patientDetail != null) && (aDSC.patientDetail.PERSON.Count > 0) && (aDSC.patientDetail.PERSON[0].PERSON_KEY != -1) &&
                        ((aDSC.patientDetail.PATIENT_ID_LIST.Count > 0) ))
                    {
                        //set the person key to search
                        m_patientKey = aDSC.patientDetail.PERSON[0].PERSON_KEY;

                        //rename the name display for the person
                        string title = aDSC.patientDetail.PERSON[0].FIRST_NAME + " " + aDSC.patientDetail.PERSON[0].LAST_NAME;
                        string primaryId = aDSC.patientDetail.PATIENT_ID_LIST[0].PATIENT_ID;
                        labelPatientNameAndPrimaryID.Text = title+ ", " + primaryId;
                    }
                    else
                    {
                        // Shows a message in the chat window and leaves m_patientKey unchanged.
                        RISChatController.Instance.showMsgBoxCSInRISChatForm(GUIIntercept.ApplyTranslation("This person is not currently a patient"));
                    }
                };

                //show form
                searchForm.WindowState = FormWindowState.Normal;
                // Centres the dialog on the screen, not on this form, and opens it modally with
                // this form as owner.
                searchForm.StartPosition = FormStartPosition.CenterScreen;
                //show form
                searchForm.ShowDialog(this);
            }

            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnSearchPatient_Click end");
        }

        /// <summary>
        /// async void event handler. All its work is inside try/catch, so failures are written to
        /// the log and not shown to the user. The loading overlay stays up until finally runs after
        /// the last await.
        /// </summary>
        private async void btnSearch_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnSearch_Click start");
            // The overlay is added before the try block, so each path through it, including the
            // early returns, reaches finally and removes the overlay again.
            SetLoadingGif();

            try
            {
                //Clear results
                m_resultsList.Clear();
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("m_resultsList was cleared"));


                //convert the participant to search the chat by
                if (this.txtSearchUserPanel.SelectedKeyResolved != null)
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("m_participantKeySearch is: " + this.txtSearchUserPanel.SelectedKeyResolved));
                    // SelectedKeyResolved is unboxed straight to Decimal, so it has to hold a
                    // decimal; any other type throws and the error is logged by the catch block.
                    m_participantKeySearch = (Decimal)this.txtSearchUserPanel.SelectedKeyResolved;
                }
                else
                {
                    LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("m_participantKeySearch is empty"));
                    // With no user chosen, 0 is sent as the participant.
                    m_participantKeySearch = 0;
                }


                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("searchFromDate is: " + dateTimePickerFrom.Value.ToString()));
                // An empty picker becomes DateTime.MaxValue. An empty From date therefore always
                // fails the date check below, because the To date is cut back to 23:59:59, which
                // is earlier than MaxValue's last fraction of a second.
                DateTime searchFromDate = dateTimePickerFrom.Value != null ? (DateTime)dateTimePickerFrom.Value : DateTime.MaxValue;
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("searchToDate is: " + dateTimePickerTo.Value.ToString()));
                DateTime searchToDate = dateTimePickerTo.Value != null ? (DateTime)dateTimePickerTo.Value : DateTime.MaxValue;

                // Moves the To bound to the last second of its day, so chats from the whole day
                // are included: a To value of 09:15 becomes 23:59:59 on the same date.
                searchToDate = new DateTime(searchToDate.Year, searchToDate.Month, searchToDate.Day, 23, 59, 59);

                //check the dates are ok
                if (searchToDate < searchFromDate)
                {
                    // This message is not translated. Returning here still runs finally, and the
                    // results list has already been cleared.
                    MessageBoxCS.Show(this, "Invalid dates");
                    return;
                }

                //convert the date
                string fromDateAsString = searchFromDate.ToString("yyyy-MM-dd HH-mm", CultureInfo.InvariantCulture);
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("fromDateAsString is: after toString" + fromDateAsString));
                // Both bounds use the invariant culture with a hyphen between hours and minutes
                // and no seconds, so the end-of-day To bound is sent as "...23-59".
                string toDateAsString = searchToDate.ToString("yyyy-MM-dd HH-mm", CultureInfo.InvariantCulture);
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("toDateAsString is: after toString" + toDateAsString));

                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("Send odata request GetHistoryByCriteria");
                // Calls the server-side GetHistoryByCriteria function with the date strings, the
                // current user's person key, the participant key and the patient key. Expanding
                // the header's SiteWorklist Person and Patient loads the patient permission level
                // checked below.
                IEnumerable<InstantMessage> messagesOfChatIds = await InstantMessagingController.Instance.OdataClient.For<InstantMessage>()
                        .Function("GetHistoryByCriteria")
                        .Set(new
                            {
                                fromDate = fromDateAsString,
                                toDate = toDateAsString,
                                s = RISChatController.Instance.m_CurrentUserPersonKey,
                                participant = m_participantKeySearch,
                                patient = m_patientKey
                            })
                            .Expand(x => x.InstantMessageHeader.SiteWorklist.Person)
                            .Expand(y => y.InstantMessageHeader.SiteWorklist.Patient)
                        .FindEntriesAsync();


                // The returned messages can belong to several chats and are listed by
                // ChatInstanceId. The whole set is kept for the start-date lookup; the status
                // messages are selected from it below.
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("The list length is: {0}. contains the Ids: {1}", messagesOfChatIds.Count(), string.Join(", ", messagesOfChatIds.Select(x => x.ChatInstanceId))));
                // Only messages whose ImType is "S" become rows. The same list is what
                // btnOpenChat_Click later hands to RISChatController.
                m_statusMessagesResultsList = messagesOfChatIds.Where(u => u.ImType.Equals("S")).ToList();

                //no results, hide the grid, show text
                if ((m_statusMessagesResultsList == null) || (m_statusMessagesResultsList.Count == 0))
                {
                    // No status messages: the label is shown in front of the grid, and the grid
                    // stays empty because the list was cleared above.
                    lblNoRowsToDisplay.Visible = true;
                    lblNoRowsToDisplay.BringToFront();
                    return;
                }

                //display the grid, hide the text
                lblNoRowsToDisplay.Visible = false;
                lblNoRowsToDisplay.SendToBack();

                //Add the found conversation to the grid
                foreach (InstantMessage result in m_statusMessagesResultsList)
                {
                    // Skip records of patients with a higher permission level
                    if (result.InstantMessageHeader != null &&
                        result.InstantMessageHeader.SiteWorklist != null &&
                        result.InstantMessageHeader.SiteWorklist.Patient != null &&
                        result.InstantMessageHeader.SiteWorklist.Patient.PermissionLevel > RISChatController.Instance.m_UserPermissionLevelView)
                    {
                        // Skips a chat whose patient permission level is higher than the current
                        // user's view level. A message with no header, worklist or patient is
                        // still shown.
                        continue;
                    }
                    
                    //get the first im of this chat id, to get the first sent date(start date)
                    InstantMessage firstImOfThatChatInstanceId = messagesOfChatIds.Where(x => x.ChatInstanceId == result.ChatInstanceId).OrderBy(x => x.SentDate).First();

                    // The start date is the SentDate of the earliest message with the same
                    // ChatInstanceId. First cannot fail, because the status message itself is in
                    // that set.
                    LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("Create a new ChatResultDisplay of id: " + result.ChatInstanceId));
                    ChatResultDisplay resultRow = new ChatResultDisplay(result);
                    // Waits for the row's asynchronous setup to finish before StartDate is set and
                    // the row is added to the bound list, so the grid only receives finished rows.
                    await resultRow.Initialized;
                    // If the earliest message has no SentDate, StartDate keeps whatever the
                    // ChatResultDisplay constructor gave it.
                    if (firstImOfThatChatInstanceId.SentDate != null)
                    {
                        LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("The start date of: {0} is: {1}", result.ChatInstanceId, firstImOfThatChatInstanceId.SentDate.Value));
                        resultRow.StartDate = (DateTime)firstImOfThatChatInstanceId.SentDate;
                    }

                    //add it to the grid if not contains it already
                    if (!m_resultsList.Contains(resultRow))
                    {
                        LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("Add it to the m_resultsList"));
                        // Contains uses ChatResultDisplay's equality, so a chat that is already in
                        // the list is not added a second time.
                        m_resultsList.Add(resultRow);
                    }
                }

                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnSearch_Click end");
            }
            catch (Exception exc)
            {
                // Any failure, including the OData call, ends the search. Rows already added stay
                // in the grid.
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Error(string.Format("btnSearch_Click failed: {0}", exc.ToString()));
            }
            finally
            {
                // Always removes the loading overlay, whether the search succeeded, returned early
                // or failed.
                RemoveLoadingGif();
            }
        }

        /// <summary>
        /// clears the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnClear_Click start");

            try
            {
                // Clearing the bound BindingList also empties the grid.
                m_resultsList.Clear();
                
                //clear the user search text box
                txtSearchUserPanel.clear();
                txtSearchUserPanel.ClearCachedValues(); // clear any cached values to prevent the box showing "No results" after clear
                
                //clear the person key to search
                m_participantKeySearch = 0;

                // hide the no rows panel
                lblNoRowsToDisplay.Visible = false;
                lblNoRowsToDisplay.SendToBack();


                //clear the name display for the person
                labelPatientNameAndPrimaryID.Text = GUIIntercept.ApplyTranslation("Patient Name And Primary ID");
                m_patientKey = 0;

                //clear dates
                dateTimePickerFrom.Value = DateTime.Today.AddDays(-1);
                // The To bound becomes the current time, and the From bound the start of
                // yesterday; btnSearch_Click later moves To to the end of its day.
                dateTimePickerTo.Value = DateTime.Now;
            }
            catch (Exception exc)
            {
                // A failure part way through leaves the remaining criteria uncleared; it is only
                // written to the log.
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Error(string.Format("btnClear_Click failed: {0}", exc.ToString()));
            }

            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnClear_Click end");
        }

        /// <summary>
        /// opens a selected chat from the ones found in the grid and closes the form 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenChat_Click(object sender, EventArgs e)
        {
            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnOpenChat_Click start");

            try
            {
                // Grid rows are walked from last to first, so the chats are handed over in reverse
                // grid order. Each selected row is unselected once it is added, and the form
                // closes only after RISChatController has received the list.
                List<InstantMessage> chatsToRetrieve = new List<InstantMessage>();

                //Get all of the selected chats to retrieve
                foreach (UltraGridRow row in ugChatResults.Rows.Cast<UltraGridRow>().Reverse())
                {
                    //if the row was selected
                    if (row.Selected == true)
                    {
                        //add a chat the the chats to retreive
                        chatsToRetrieve.Add(m_statusMessagesResultsList.Find(x => (object)x.ChatInstanceId == row.Cells["ChatId"].Value));
                        LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug(string.Format("Chat Id: {0} was added to the list of the chats to retreive", (row.Cells["ChatId"].Value)));

                        //unselect it
                        row.Selected = false;
                    }
                }

                //Retreive the chats to open
                RISChatController.Instance.CreateChatsByListOfStatusMessages(chatsToRetrieve, true, null);

                //close the form
                this.Close();
            }
            catch (Exception exc)
            {
                // On failure the form stays open and the error is only written to the log.
                LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Error(string.Format("btnOpenChat_Click failed: {0}", exc.ToString()));
            }

            LogManager.GetCachedLogger(IMLoggers.InstantMessagingService.DisplayName()).Debug("btnOpenChat_Click end");
        }

        /// <summary>
        /// Creates a new overlay on each call and lays it over the grid in panelOfUltraGrid.
        /// RemoveLoadingGif removes it again.
        /// </summary>
        public void SetLoadingGif()
        {
            m_ContactsLoadingInProgress = new PictureBox();
            m_ContactsLoadingInProgress.BackColor = System.Drawing.Color.White;
            m_ContactsLoadingInProgress.SizeMode = PictureBoxSizeMode.CenterImage;
            m_ContactsLoadingInProgress.BorderStyle = BorderStyle.FixedSingle;
            m_ContactsLoadingInProgress.Image = Properties.Resources.LoadingInProgress;
            m_ContactsLoadingInProgress.Left = (this.panelOfUltraGrid.ClientSize.Width - m_ContactsLoadingInProgress.Width) / 2;
            m_ContactsLoadingInProgress.Top = (this.panelOfUltraGrid.ClientSize.Height - m_ContactsLoadingInProgress.Height) / 2;
            m_ContactsLoadingInProgress.Visible = true;
            m_ContactsLoadingInProgress.Size = new Size(90, 90);

            // Adding the overlay to the panel and bringing it to the front puts it above the grid,
            // which fills the panel.
            this.panelOfUltraGrid.Controls.Add(m_ContactsLoadingInProgress);
            m_ContactsLoadingInProgress.BringToFront();
        }
        public void RemoveLoadingGif()
        {
            // Does nothing when no overlay is shown. Otherwise it removes the overlay and sets the
            // field back to null, so the next SetLoadingGif starts over.
            if (m_ContactsLoadingInProgress != null)
            {
                m_ContactsLoadingInProgress.Dock = DockStyle.None;
                m_ContactsLoadingInProgress.Image = null;
                this.panelOfUltraGrid.Controls.Remove(m_ContactsLoadingInProgress);
                m_ContactsLoadingInProgress = null;
            }
        }

        /// <summary>
        /// the action taken when double clicking on a grid row
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugChatResults_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // The designer sets CellClickAction.RowSelect, so clicking a cell selects its row. A
            // double-click therefore opens every selected row, including the one double-clicked,
            // and closes the form.
            btnOpenChat_Click(null, null);
        }
        #endregion Event Handlers
    }
}
