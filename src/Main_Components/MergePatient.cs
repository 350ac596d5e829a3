/*
 * Lets a user pick a source and a destination patient, by typing a patient ID or through an
 * embedded search form, shows each patient's details in a data window, and asks the data store to
 * merge the source into the destination. Both sides share the single mDSC field: the load handler,
 * each search selection and each ID lookup replace it, and srcPatInfoLoader or destPatInfoLoader
 * then read it to fill that side's ID box, issuer key and details panel. The merge button's
 * enabled state is recomputed by manageMergeButtonState from two tests, both ID boxes non-blank
 * and no error text on either box, so steps that set or clear errors are followed by that call.
 * Merge faults are matched by substrings of their message to pick a user message, and two fault
 * types lead to an optional partial merge.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Views;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using Infragistics.Win.Misc;


namespace Velneto.LandeTor.UI.Main_Components
{
    public partial class MergePatient : RISForm
    {
        #region member variables

        /// <summary>
        /// Hosting form and search control for whichever search is open; launchPatientSearchForm
        /// fills them through its out parameters, and the selection or cancel handlers close and
        /// dispose them.
        /// </summary>
        private RISForm mDestSearchForm;
        private RISForm mSrcSearchForm;
        private BasePatientSearchControl mDestSearchControl;
        private BasePatientSearchControl mSrcSearchControl;
        /// <summary>
        /// Issuer key taken from the primary ID row of the patient last loaded into each side,
        /// passed with the trimmed IDs to the merge calls. They change only when a loader finds a
        /// row whose PRIMARY is "Y".
        /// </summary>
        private decimal mSourceIssuerOfPatientID;
        private decimal mDestinationIssuerOfPatientID;

        /// <summary>
        /// Public so a caller can preset them before the form loads; MergePatient_Load fills only
        /// those still null. mDSC is overwritten by every lookup and selection, so it holds
        /// whichever patient was fetched last, not a fixed side.
        /// </summary>
        public DataWindowViewers.RISContext mContext = null;
        public DataSetContainer mDSC = null;
        /// <summary>
        /// Data window shown in each details panel; each loader replaces it with the instance
        /// returned by CachableDWContainer.
        /// </summary>
        private Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow srcPatientDW = null;
        private Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow destPatientDW = null;

        #endregion

        #region constructor

        public MergePatient()
        {
            Logger.Log(101066, "Loading Started:" + DateTime.Now.TimeOfDay);

            // Designer setup must run first because the lines below configure controls it creates.
            InitializeComponent();

            // Both events run the same panel cleanup; the second run finds the panels already
            // empty, so running it twice does no harm.
            this.FormClosed += new FormClosedEventHandler(MergePatient_FormClosed);
            this.FormClosing += new FormClosingEventHandler(MergePatient_FormClosing);

            // Both boxes take their mask and prompt character from the shared GUI configuration.
            // The designer sets TextMaskFormat to exclude prompts and literals, so Text returns
            // only the typed characters, which is what the blank checks and lookups compare.
            this.txtSrcPID.Mask = GUIConfiguration.getInstance().IDMaskFormat;
            this.txtSrcPID.PromptChar = GUIConfiguration.getInstance().MaskPromptChar;
            this.txtSrcPID.MouseDown += new System.Windows.Forms.MouseEventHandler(Velneto.LandeTor.r2Common.Event_Handlers.EventHandlers.MaskedTextBox_ClickHandler);

            this.txtDestPID.Mask = GUIConfiguration.getInstance().IDMaskFormat;
            this.txtDestPID.PromptChar = GUIConfiguration.getInstance().MaskPromptChar;
            this.txtDestPID.MouseDown += new System.Windows.Forms.MouseEventHandler(Velneto.LandeTor.r2Common.Event_Handlers.EventHandlers.MaskedTextBox_ClickHandler);

            // panelPatSearch.Text marks which side the open search serves;
            // searchControl_CancelClicked compares it with "Source Patient" and "Destination
            // Patient", so blank means neither.
            panelPatSearch.Text = "";
            // Starts disabled; manageMergeButtonState enables it once both sides hold valid IDs.
            btnMergePatient.Enabled = false;

            this.NavBarTag = "Merge Patient";

            Logger.Log(101066, "Loading Finished:" + DateTime.Now.TimeOfDay);

        }

        #endregion

        #region Clean up

        // Cleanup Datawindow when the form is closing or closed
        private void MergePatient_FormClosing(object sender, FormClosingEventArgs e)
        {
            MergePatient_FormClosedClosing();
        }

        private void MergePatient_FormClosed(object sender, FormClosedEventArgs e)
        {
            MergePatient_FormClosedClosing();
        }

        /// <summary>
        /// Controls.Clear detaches the data windows from both panels without disposing them.
        /// </summary>
        private void MergePatient_FormClosedClosing()
        {

            srcDWPanel.Controls.Clear();
            destDWPanel.Controls.Clear();
        }
        #endregion

        #region eventhandlers

        private void MergePatient_Load(object sender, EventArgs e)
        {

            panelPatSearch.Visible = false;

            // With no current shell context, or a null first context, nothing is loaded and the ID
            // boxes keep their designer state.
            if (RISShellView.getInstance().CurrentContext == null || RISShellView.getInstance().CurrentContexts[0] == null)
            {
                //flow should never come here
            }
            else
            {
                if ((mContext == null))
                {
                    mContext = RISShellView.getInstance().CurrentContext;
                }

                if ((mDSC == null))
                {
                    // Details are fetched by the context's PatientPK only when no container was
                    // preset.
                    mDSC = RISDataStore.getInstance().getPatientDetails(mContext.PatientPK);
                }

                decimal sourcePersonKey = mDSC.patientDetail.PERSON[0].PERSON_KEY;

                // A patient row count above zero loads the source side and runs the deceased
                // warning; otherwise a message is shown and the source box stays as it was.
                if (mDSC.patientDetail.PATIENT.Rows.Count > 0)
                {
                    srcPatInfoLoader();
                    PatientWarning.warnDeceased(RISShellView.getInstance(), this.mDSC);
                }
                else
                {
                    MessageBoxCS.Show("Please select a valid patient.");
                }

                // Re-enables the four ID inputs and clears every error whether or not the source
                // load succeeded.
                this.txtSrcPID.Enabled = true;
                this.btnSrcPatientSearch.Enabled = true;
                this.txtDestPID.Enabled = true;
                this.btnDestPatientSearch.Enabled = true;
                this.panelPatSearch.Visible = false;
                this.errorProviderFixed1.Clear();
            }
        }
       
        private void btnMergePatient_Click(object sender, EventArgs e)
        {

            // Returns silently unless both IDs are non-blank and neither box carries an error, the
            // same two tests that drive the button's enabled state.
            if (!requiredFieldsFilled() || !validInput())
            {
                return;
            }

            Logger.Log(101069);

            try
            {

                // Only Yes calls mergePatient, with the trimmed IDs and the stored issuer keys; No
                // returns before the success message and leaves the form unchanged.
                DialogResult result = MessageBoxCS.Show("Are you sure you wish to merge these patients?", "Merge patients", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    RISDataStore.getInstance().mergePatient(txtSrcPID.Text.Trim(), mSourceIssuerOfPatientID,
                                                            txtDestPID.Text.Trim(), mDestinationIssuerOfPatientID);
                                                            
                                                                                             
                }
                else if (result == DialogResult.No)
                {
                    return;
                }
            }
            catch (SoapException soapEx)
            {
                // Every matched branch shows a message, then falls through to refresh the button,
                // clear errors and return, skipping the success message. A message matching none
                // is rethrown unchanged by the bare throw. Matching is on exact substrings, so
                // different server wording lands in the rethrow branch.
                Logger.Log(100528, "R2UI - MergePatient: btnMergePatient_Click - Message: " +  soapEx.ToString());
                if (soapEx.Message.Contains("<ExceptionMessage>cannot merge, destination and source are the same</ExceptionMessage>"))
                {
                    MessageBoxCS.Show("The 'Source Patient ID' and the 'Destination Patient ID' refer to the same patient.", "Unable to Merge Patients");
                }
                else if (soapEx.Message.Contains("<ExceptionMessage>source patient does not exist</ExceptionMessage>"))
                {
                    MessageBoxCS.Show("The source patient id and assigning authority combination does not exist.", "Invalid Patient Detail");
                }
                else if (soapEx.Message.Contains("<ExceptionMessage>destination patient does not exist</ExceptionMessage>"))
                {
                    MessageBoxCS.Show("The Destination patient id and assigning authority combination does not exist.", "Invalid Patient Detail");
                }
                else if (soapEx.Message.Contains("CannotMergeLockedSourcePatient"))
                {
                    MessageBoxCS.Show("The 'Source Patient ID' has already been locked by another user.", "Invalid Patient Detail");
                }
                else if (soapEx.Message.Contains("<ExceptionType>Velneto.LandeTor.UseCases.DrFirstMergePatientException</ExceptionType>")
                    ||
                        soapEx.Message.Contains("<ExceptionType>Velneto.LandeTor.UseCases.DrFirstMergePatientRecoverException</ExceptionType>"))
                {
                    HandleDrFirstErrorOnMerge();
                }
                else
                {
                    throw;
                }
                this.manageMergeButtonState();
                this.errorProviderFixed1.Clear();
                return;
            }

            // Reached only after a Yes and a merge call that raised no fault. Clearing both boxes
            // makes requiredFieldsFilled false, so the following manageMergeButtonState disables
            // the button.
            MessageBoxCS.Show("Source patient successfully merged with destination patient.", "Patient Merge Complete");
            this.clearTextBoxes();
            this.manageMergeButtonState();
            this.ResetControlAndVariableState();
        }

        /// <summary>
        /// Any nonzero level for the partial-merge permission only shows an error. Level zero
        /// offers the merge again through mergePatient2 with the same IDs and keys plus false.
        /// Exceptions from that call are not caught here and propagate out of the caller's catch
        /// block, skipping its cleanup.
        /// </summary>
        private void HandleDrFirstErrorOnMerge()
        {
            //see if user has permission to allow partial merges
            if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.Merge.AllowPartialMerge") != 0)
            {
                MessageBoxCS.Show("Merge failed due to an error in Dr. First. Please contact your system administrator.", "Dr. First Error");
            }
            else
            {
                DialogResult result = MessageBoxCS.Show("Merge failed due to an error in Dr. First. Do you wish to merge anyway?\nYour merge will only apply in RIS and not Dr. First!", "Dr. First Error", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes) //do partial merge
                {
                    RISDataStore.getInstance().mergePatient2(txtSrcPID.Text.Trim(), mSourceIssuerOfPatientID,
                                                        txtDestPID.Text.Trim(), mDestinationIssuerOfPatientID, false);
                }
            }
        }

        /// <summary>
        /// Only logs and clears the error provider; issuer keys, mDSC and the data windows are left
        /// as they were.
        /// </summary>
        private void ResetControlAndVariableState()
        {
            Logger.Log(101087);
            this.errorProviderFixed1.Clear();
        }

        /// <summary>
        /// The chained assignment blanks both boxes, and the details panels are hidden rather than
        /// emptied.
        /// </summary>
        private void clearTextBoxes()
        {
            Logger.Log(101075);
            txtSrcPID.Text = txtDestPID.Text = "";
            srcDWPanel.Visible = false;
            destDWPanel.Visible = false;
            this.errorProviderFixed1.Clear();
        }
      
        /// <summary>
        /// Reports no match for any criteria.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria)
        {
            return false;
        }

        /// <summary>
        /// Because of the mask settings, a box holding only prompt characters reads as blank here.
        /// </summary>
        private bool requiredFieldsFilled()
        {
            Logger.Log(101085);
            return (("" != txtSrcPID.Text.Trim()) && ("" != txtDestPID.Text.Trim()));
        }

        private void manageMergeButtonState()
        {
            Logger.Log(101079);
            btnMergePatient.Enabled = (requiredFieldsFilled() && validInput());
        }
        /// <summary>
        /// Valid means the error provider holds no non-whitespace text for either ID box; errors on
        /// other controls are not checked.
        /// </summary>
        private bool validInput()
        {
            return (errorProviderFixed1.GetError(txtSrcPID).Trim().Length == 0 && errorProviderFixed1.GetError(txtDestPID).Trim().Length == 0);
        }

        private void btnSrcPatientSearch_Click(object sender, EventArgs e)
        {
            Logger.Log(101070);
            // Opens the search for the source side, then disables all four ID inputs, which blocks
            // a second search while one is shown; the selection and cancel handlers enable them
            // again.
            launchPatientSearchForm(out mSrcSearchForm, out mSrcSearchControl, true);
            buttonStateCheck(false);
        }

        private void btnDestPatientSearch_Click(object sender, EventArgs e)
        {
            Logger.Log(101068);
            launchPatientSearchForm(out mDestSearchForm, out mDestSearchControl, false);
            buttonStateCheck(false);
        }

        void searchControl_CancelClicked(object sender, EventArgs e)
        {
            Logger.Log(101088);
            btnClose.Enabled = true;

            // The side is taken from panelPatSearch.Text, set when the search was launched; that
            // side's control is emptied, its form closed, both disposed, and its CancelClicked
            // handler unhooked.
            if (panelPatSearch.Text == "Source Patient")
            {
                mSrcSearchControl.ClearResults();
                mSrcSearchControl.ClearSearchCriteria();
                if (mSrcSearchForm != null)
                {
                    mSrcSearchForm.Close();
                    mSrcSearchControl.Dispose();
                    mSrcSearchForm.Dispose();
                }
                if (mSrcSearchControl != null)
                {
                    mSrcSearchControl.CancelClicked -= new EventHandler(searchControl_CancelClicked);
                }
            }
            if (panelPatSearch.Text == "Destination Patient")
            {
                mDestSearchControl.ClearResults();
                mDestSearchControl.ClearSearchCriteria();
                if (mDestSearchForm != null)
                {
                    mDestSearchForm.Close();
                    mDestSearchControl.Dispose();
                    mDestSearchForm.Dispose();
                }
                if (mDestSearchControl != null)
                {
                    mDestSearchControl.CancelClicked -= new EventHandler(searchControl_CancelClicked);
                }
            }

            // After either branch the panel is pushed behind the group boxes and hidden, the
            // inputs come back and the button state is recomputed.
            panelPatSearch.SendToBack();
            panelPatSearch.Visible = false;
            buttonStateCheck(true);
            manageMergeButtonState();
            btnClose.Enabled = true;
            
        }

        void mDestSearchControl_SearchDoubleClicked(object sender, DataSetContainer aDSC)
        {
            // Runs when a patient is picked in the destination search. The person key comes from
            // the first PERSON row of the picked container, and the handler unhooks itself before
            // the patient is loaded.
            Logger.Log(101081);

            mDestSearchControl.ClearResults();
            mDestSearchControl.ClearSearchCriteria();

            decimal selectedPersonKey = aDSC.patientDetail.PERSON[0].PERSON_KEY;
            if (mDestSearchForm != null) mDestSearchForm.Close();
            if (mDestSearchControl != null) mDestSearchControl.PatientSelected -= new DataSetContainerDelegate(mDestSearchControl_SearchDoubleClicked);

            // With a key of decimal.MinusOne no fetch is made, and the check below reads whatever
            // mDSC already holds.
            if (selectedPersonKey != decimal.MinusOne)
            {
                mDSC = RISDataStore.getInstance().getPatientDetails(selectedPersonKey);
            }

            if (mDSC.patientDetail.PATIENT.Count > 0)
            {
                destPatInfoLoader();
                PatientWarning.warnDeceased(RISShellView.getInstance(), this.mDSC);
            }
            else
            {
                MessageBoxCS.Show("Please select a valid patient.");
            }

            // The search control and form are disposed only after the destination loader has
            // copied what it needs from mDSC.
            txtSrcPID.Enabled = true;
            btnSrcPatientSearch.Enabled = true;
            txtDestPID.Enabled = true;
            btnDestPatientSearch.Enabled = true;
            panelPatSearch.Visible = false;
            mDestSearchControl.Dispose();
            mDestSearchForm.Dispose();
            errorProviderFixed1.Clear();
            manageMergeButtonState();
            btnClose.Enabled = true;
        }

        void mSrcSearchControl_SearchDoubleClicked(object sender, DataSetContainer aDSC)
        {
            // Mirror of the destination handler for the source side, ending in srcPatInfoLoader
            // and the source search objects.
            Logger.Log(101082);

            mSrcSearchControl.ClearResults();
            mSrcSearchControl.ClearSearchCriteria();

            decimal selectedPersonKey = aDSC.patientDetail.PERSON[0].PERSON_KEY;
            if(mSrcSearchForm != null)mSrcSearchForm.Close();
            if(mSrcSearchControl != null)mSrcSearchControl.PatientSelected -= new DataSetContainerDelegate(mSrcSearchControl_SearchDoubleClicked);

            // As on the destination side, a key of decimal.MinusOne leaves mDSC unchanged.
            if (selectedPersonKey != decimal.MinusOne)
            {
                mDSC = RISDataStore.getInstance().getPatientDetails(selectedPersonKey);
            }

            if (mDSC.patientDetail.PATIENT.Rows.Count > 0)
            {
                srcPatInfoLoader();
                PatientWarning.warnDeceased(RISShellView.getInstance(), this.mDSC);
            }
            else
            {
                MessageBoxCS.Show("Please select a valid patient.");
            }

            txtSrcPID.Enabled = true;
            btnSrcPatientSearch.Enabled = true;
            txtDestPID.Enabled = true;
            btnDestPatientSearch.Enabled = true;
            panelPatSearch.Visible = false;
            mSrcSearchControl.Dispose();
            mSrcSearchForm.Dispose();
            errorProviderFixed1.Clear();
            manageMergeButtonState();
            btnClose.Enabled = true;
        }

        /// <param name="isSourcePatientSearch">Whether this form is for searching source Patient</param>
        public void launchPatientSearchForm(out RISForm searchForm, out BasePatientSearchControl searchControl, bool isSourcePatientSearch)
        {
            // Disables merging, gets a control from PatientSearchManager, wires PatientSelected to
            // the side's handler and CancelClicked to the shared cancel handler, records the side
            // in panelPatSearch.Text, then hosts the control in a borderless RISForm placed inside
            // panelPatSearch. The out parameters are how the caller's mSrc or mDest fields get
            // set.
            Logger.Log(101078);

            this.btnMergePatient.Enabled = false;
            this.errorProviderFixed1.Clear();

            searchControl = PatientSearchManager.Instance.getControl();

            if (isSourcePatientSearch)
            {
                searchControl.PatientSelected += new DataSetContainerDelegate(mSrcSearchControl_SearchDoubleClicked);
                panelPatSearch.Text = "Source Patient";
            }
            else if (!isSourcePatientSearch)
            {
                searchControl.PatientSelected += new DataSetContainerDelegate(mDestSearchControl_SearchDoubleClicked);
                panelPatSearch.Text = "Destination Patient";
            }

            searchControl.CancelClicked += new EventHandler(searchControl_CancelClicked);

            // AcceptButton makes Enter inside the hosted form run the control's search.
            searchForm = new RISForm();
            searchForm.Controls.Add(searchControl);                        
            searchForm.AcceptButton = searchControl.btnSearch;
            searchForm.AutoScaleMode = AutoScaleMode.None;
            searchControl.AutoScaleMode = AutoScaleMode.None;
            searchForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            searchControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            searchForm.FormBorderStyle = FormBorderStyle.None;
            // A form can only be given a control as its parent once TopLevel is false; WinForms
            // rejects adding a top-level form to a control.
            searchForm.TopLevel = false;
            searchForm.Parent = this.panelPatSearch;
            searchForm.ShowInTaskbar = false;
            searchForm.ControlBox = false;
            // Needs this.Parent to be set. For example, a parent 700 pixels high gives a 530 pixel
            // panel, but the Fill docking below then sizes the panel to the form's client area.
            this.panelPatSearch.Size = new Size(Size.Width, this.Parent.Size.Height - 170);
            searchControl.CancelButton = true;
            panelPatSearch.Visible = true;
            searchForm.Show();
            this.panelPatSearch.Dock = DockStyle.Bottom;
            searchControl.Dock = DockStyle.Fill;
            searchForm.Dock = DockStyle.Fill;
            this.panelPatSearch.Dock = DockStyle.Fill;
            // Raises the panel above the two group boxes so the search covers them.
            this.panelPatSearch.BringToFront();           
            // Clears any criteria and results left from earlier use of the control returned by the
            // manager.
            searchControl.ClearSearchCriteria();
            searchControl.ClearResults();

        }


        /// <summary>
        /// Renders mDSC into the source panel, then copies the first PATIENT_ID_LIST row whose
        /// PRIMARY is "Y" into the source box and issuer key. With no such row, both keep their
        /// earlier values. Ends by recomputing the button state.
        /// </summary>
        private void srcPatInfoLoader()
        {
            Logger.Log(101090);

            ArrayList patientDetailsToDisplay = new ArrayList();
            patientDetailsToDisplay.Add(mDSC.patientDetail);


            srcPatientDW = CachableDWContainer.GetSingleDWInstance("DataWindow.dll", "DataWindow.dw.MergePatient");

            srcPatientDW.AutoScrollMinSize = new Size(0, 0);
            srcPatientDW.DWAutoResize = false;
            // The panel is emptied before the new window is added, so it shows one window.
            srcDWPanel.Controls.Clear();
            srcDWPanel.Controls.Add(srcPatientDW);
            srcPatientDW.Dock = DockStyle.Fill;

            srcPatientDW.LoadData(patientDetailsToDisplay);
            srcDWPanel.Visible = true;


            // Example: rows (A1, N), (B7, Y), (C3, Y) put B7 and its issuer key in place and stop
            // the loop, so C3 is ignored.
            foreach (Velneto.LandeTor.Datastore.WebReference.PatientDetail.PATIENT_ID_LISTRow nameLookup in mDSC.patientDetail.PATIENT_ID_LIST)
            {
                if (nameLookup.PRIMARY.ToString() == "Y")
                {
                    txtSrcPID.Text = nameLookup.PATIENT_ID.ToString();
                    mSourceIssuerOfPatientID = nameLookup.ISSUER_OF_PID_KEY;
                    break;
                }
            }

            manageMergeButtonState();
        }

        /// <summary>
        /// Same steps as srcPatInfoLoader, writing the destination panel, box and issuer key.
        /// </summary>
        private void destPatInfoLoader()
        {
            Logger.Log(101077);
            ArrayList patientDetailsToDisplay = new ArrayList();
            patientDetailsToDisplay.Add(mDSC.patientDetail);

            destPatientDW = CachableDWContainer.GetSingleDWInstance("DataWindow.dll", "DataWindow.dw.MergePatient");

            destPatientDW.AutoScrollMinSize = new Size(0, 0);
            destPatientDW.DWAutoResize = false;
            destDWPanel.Controls.Clear();
            destDWPanel.Controls.Add(destPatientDW);
            destPatientDW.Dock = DockStyle.Fill;

            destPatientDW.LoadData(patientDetailsToDisplay);
            destDWPanel.Visible = true;


            foreach (Velneto.LandeTor.Datastore.WebReference.PatientDetail.PATIENT_ID_LISTRow nameLookup in mDSC.patientDetail.PATIENT_ID_LIST)
            {
                if (nameLookup.PRIMARY.ToString() == "Y")
                {
                    txtDestPID.Text = nameLookup.PATIENT_ID.ToString();
                    mDestinationIssuerOfPatientID = nameLookup.ISSUER_OF_PID_KEY;                    
                    break;
                }
            }
            manageMergeButtonState();

        }



        /// <summary>
        /// Validates the ID in a box being left, or on Enter. A blank box only recomputes the
        /// button. Otherwise the patient is fetched by ID into mDSC, errors are set for unknown or
        /// same-patient IDs, and a single-person result loads that side's details.
        /// </summary>
        private void patIdCheckOnTextBoxLeave(MaskedTextBox txtb)
        {
            if (txtb.Text == "")
            {
                manageMergeButtonState();

                return;
            }
            Logger.Log(101084);

            bool invalidDoSearchPossible = false;

            try
            {
                // Lookup by ID alone; decimal.MinusOne is passed as the issuer key. If the call
                // faults, the ID is marked invalid and the checks below are skipped.
                mDSC = RISDataStore.getInstance().getPatientDetailByPatientID(txtb.Text.ToString(), decimal.MinusOne);
            }
            catch (SoapException soapEx)
            {
                Logger.Log(100528, "R2UI - MergePatient: patIdCheckOnTextBoxLeave - Message: " + soapEx.ToString());
                VSDebug.WriteLine("Invalid Patient ID");
                errorProviderFixed1.SetErrorLongDuration(txtb, "Invalid Patient ID");
                this.manageMergeButtonState();
                return;
            }

            // Example: both boxes hold 123 and the lookup returns one person, so the same-patient
            // error is set on the box being checked, its details still load, and validInput keeps
            // the button disabled.
            invalidDoSearchPossible = false;

            if (txtb.Text != "")
            {
                // Zero patient rows marks the ID invalid; the single-person branch below can't run
                // then unless PERSON still holds one row.
                if (mDSC.patientDetail.PATIENT.Rows.Count == 0)
                {

                    errorProviderFixed1.SetErrorLongDuration(txtb, "Invalid Patient ID");
                    invalidDoSearchPossible = true;
                }
                else if ((mDSC.patientDetail.PERSON.Count == 1) && (txtSrcPID.Text.Trim() == txtDestPID.Text.Trim()))
                {
                    errorProviderFixed1.SetErrorLongDuration(txtb,"The 'Source Patient ID' and the 'Destination Patient ID' refer to the same patient.");
                    invalidDoSearchPossible = true;
                }

                // More than one person loads no details and sets no error, so only the button
                // state is refreshed.
                if (mDSC.patientDetail.PERSON.Count == 1)
                {

                    // Clear removes errors from both boxes, so a valid check here also wipes an
                    // earlier error on the other box.
                    if (!invalidDoSearchPossible)
                    {
                        this.errorProviderFixed1.Clear();
                        invalidDoSearchPossible = false;
                    }
                    if (txtb == txtSrcPID)
                    {
                        srcPatInfoLoader();
                    }
                    else if (txtb == txtDestPID)
                    {
                        destPatInfoLoader();
                    }

                    PatientWarning.warnDeceased(RISShellView.getInstance(), this.mDSC);
                    // The Leave handlers are removed while focus moves to the merge button so
                    // leaving the box doesn't run this check a second time, then put back on both
                    // boxes.
                    if (btnMergePatient.Enabled)
                    {
                        this.txtDestPID.Leave -= new EventHandler(txtPID_Leave);
                        this.txtSrcPID.Leave -= new EventHandler(txtPID_Leave);
                        btnMergePatient.Focus();
                        this.txtDestPID.Leave += new EventHandler(txtPID_Leave);
                        this.txtSrcPID.Leave += new EventHandler(txtPID_Leave);
                    }

                }
                this.manageMergeButtonState();
            }
        }

        private void txtPID_Leave(object sender, EventArgs e)
        {
            patIdCheckOnTextBoxLeave((MaskedTextBox)sender);
        }


        /// <summary>
        /// Removing a handler that isn't attached does nothing, so after each Enter handler the
        /// entered box holds one Leave subscription and the other box none, provided neither held
        /// more than one before; leaving thus checks only the focused box.
        /// </summary>
        private void txtSrcPID_Enter(object sender, EventArgs e)
        {
            this.txtDestPID.Leave -= new EventHandler(txtPID_Leave);
            this.txtSrcPID.Leave -= new EventHandler(txtPID_Leave);
            this.txtSrcPID.Leave += new EventHandler(txtPID_Leave);
        }

        private void txtDestPID_Enter(object sender, EventArgs e)
        {
            this.txtSrcPID.Leave -= new EventHandler(txtPID_Leave);
            this.txtDestPID.Leave -= new EventHandler(txtPID_Leave);
            this.txtDestPID.Leave += new EventHandler(txtPID_Leave);
        }

 
        /// <summary>
        /// Sets all four ID inputs together; false while a search panel is open, true after
        /// selection or cancel.
        /// </summary>
        private void buttonStateCheck(bool tf)
        {
            Logger.Log(101071);
            txtSrcPID.Enabled = tf;
            btnSrcPatientSearch.Enabled = tf;
            txtDestPID.Enabled = tf;            
            btnDestPatientSearch.Enabled = tf;
        }

        private void txtPID_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same check as leaving the box; SuppressKeyPress stops the key from
            // reaching the box afterwards.
            if ((sender is MaskedTextBox) && e.KeyCode.Equals(Keys.Return))
            {
                patIdCheckOnTextBoxLeave(sender as MaskedTextBox);
                e.SuppressKeyPress = e.Handled = true;
            }
        }

        private void MergePatient_Layout(object sender, LayoutEventArgs e)
        {
            // Unhooks itself first so the form is registered with AuthorizationManager on its
            // first layout pass only.
            Form senderForm = sender as Form;
            if (senderForm != null)
            {
                senderForm.Layout -= new LayoutEventHandler(MergePatient_Layout);
                AuthorizationManager.Register(senderForm);
            }

        }
        
        private void srcMainPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Wired to btnClose in the designer; closing runs the panel cleanup through the
        /// FormClosing and FormClosed handlers.
        /// </summary>
        private void ultraButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }





        #endregion
    }
}
