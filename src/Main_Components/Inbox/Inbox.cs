/*
 * Two mail clients built on RISMailClient, each filling in the base class hooks for choosing a
 * HISP vendor row, getting login credentials and, for SecureMail, formatting senders and picking a
 * recipient. Inbox finds its vendor row from the configured vendor type code and asks the user for
 * a username and password. SecureMail uses the fixed "LocalHISP" code and logs in with the current
 * user's person key. SecureMail picks a destination through a modal patient search form whose
 * event handlers write into a shared destinationDetails field before the dialog returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MUClinicalDocument;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.HISPInbox;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Inbox
{
    public class Inbox : RISMailClient
    {
        public static readonly string FactoryIdentifier = "Inbox";

        public Inbox()
        {
            this.NavBarTag = FactoryIdentifier;
            this.AllowCompose = false;
        }

        protected override decimal getVendorTypeKey(MUClinicalDocuments MUDS)
        {
            // Finds the MU_HISP row whose CODE equals the configured HISPVendorType;
            // SingleOrDefault throws if more than one row matches.
            return (from dr in MUDS.MU_HISP.Select().Cast<MUClinicalDocuments.MU_HISPRow>()
                    where dr.CODE == GUIConfiguration.getInstance().HISPVendorType
                    select dr).SingleOrDefault().MU_HISP_KEY;
        }

        protected override string[] getLoginCredentials()
        {
            // The dialog is shown once before the loop, so a filled-in first attempt skips the
            // loop entirely.
            DataMotionLogInForm LogInForm = new DataMotionLogInForm();
            DialogResult result = LogInForm.ShowDialog();

            // The dialog is shown again while either field is null or empty, unless the last
            // result was Cancel; a cancel at any attempt ends the loop.
            while ((LogInForm.UserName == null
                || LogInForm.Password == null
                || LogInForm.UserName == string.Empty
                || LogInForm.Password == string.Empty)
                && result != DialogResult.Cancel)
            {
                MessageBoxCS.Show("You must supply username and password!");
                result = LogInForm.ShowDialog();
            }

            // Cancel yields null instead of a credential array.
            if (result == DialogResult.Cancel)
                return null;

            // The array always holds two elements in this order: username, then password.
            return new string[] { LogInForm.UserName, LogInForm.Password };
        }
    }

    public class SecureMail : RISMailClient
    {
        public static readonly string FactoryIdentifier = "LanvirioSecureMail";
        private RISForm mSearchForm;
        private Compose.DestinationDetails destinationDetails;

        public SecureMail()
        {
            this.Text = GUIIntercept.ApplyTranslation("LanvirioSecureMail");
            this.NavBarTag = "LanvirioSecureMail";
        }

        protected override decimal getVendorTypeKey(MUClinicalDocuments MUDS)
        {
            // Same lookup as Inbox, but the code is fixed rather than read from configuration.
            return (from dr in MUDS.MU_HISP.Select().Cast<MUClinicalDocuments.MU_HISPRow>()
                    where dr.CODE == "LocalHISP"
                    select dr).SingleOrDefault().MU_HISP_KEY;
        }

        protected override string[] getLoginCredentials()
        {
            // Intentionally uses User Person Key rather than Login, so Mail Client account can be associated with 
            // local clinical user -- rather than with RIS logon.
            return new string[] { UserContext.getInstance().userPersonKey.ToString() };
        }

        /// <summary>
        /// Only the text after the last '|' is used, split on ','. For example, "id|Smith
        /// John,12345" gives "Smith John, MRN: 12345", and "id|Smith John," gives "Smith John, MRN:
        /// NA" because the last comma field is empty.
        /// </summary>
        protected override string formatSenderDisplayName(string sender)
        {
            String[] splitSender = sender.Split('|');
            string dirtySenderIdentifierArray = splitSender[splitSender.Length - 1];
            String[] splitDirtySenderIdentifierArray = dirtySenderIdentifierArray.Split(',');
            if (splitDirtySenderIdentifierArray[splitDirtySenderIdentifierArray.Length - 1] != String.Empty)
            {
                return String.Format("{0}, MRN: {1}", splitDirtySenderIdentifierArray[0], splitDirtySenderIdentifierArray[splitDirtySenderIdentifierArray.Length - 1]);
            }
            else
            {
                return String.Format("{0}, MRN: NA", splitDirtySenderIdentifierArray[0]);
            }   
        }

        /// <summary>
        /// Keeps only the text before the first '|': "id|Smith John,12345" becomes "id". With no
        /// '|', the whole sender is returned.
        /// </summary>
        protected override string convertToUniqueIdentifier(string sender)
        {
            string[] splitSdr = sender.Split('|');
            string uniqueIdentifier = splitSdr[0];
            return uniqueIdentifier;
        }

        #region ComposeProperties

        /// <summary>
        /// Hosts the shared patient search control in a new modal form. The selection and cancel
        /// handlers close that form, which ends ShowDialog. A cancel returns a fresh
        /// DestinationDetails whose fields were never set.
        /// </summary>
        protected override Compose.DestinationDetails determineDestination(object sender, EventArgs e)
        {
            // Get PatientSearchControl
            BasePatientSearchControl mSearchControl = PatientSearchManager.Instance.getControl();

            // Initialize PatientSearchControl scaling mode
            mSearchControl.AutoScaleMode = AutoScaleMode.None;
            mSearchControl.AutoSizeMode = AutoSizeMode.GrowOnly;

            // Create Search Form
            mSearchForm = new RISForm();

            // Initialize Search Form scaling mode
            mSearchForm.AutoScaleMode = AutoScaleMode.None;
            mSearchForm.AutoSizeMode = AutoSizeMode.GrowOnly;
            mSearchForm.Controls.Add(mSearchControl);
            mSearchForm.AcceptButton = mSearchControl.btnSearch;
            mSearchForm.ShowInTaskbar = false;
            mSearchForm.ControlBox = false;
            mSearchControl.Parent = mSearchForm;
            mSearchControl.CancelButton = true;
            mSearchControl.Dock = DockStyle.Fill;
            mSearchForm.Text = GUIIntercept.ApplyTranslation("PatientSearchForm");
            // Layout runs first so the control's Width and Height are settled before they are used
            // to size the form with a margin of 20 wide and 50 high.
            mSearchForm.PerformLayout();

            // Set initial size for Search Form (bug #57538)            
            mSearchForm.Size = new System.Drawing.Size(mSearchControl.Width + 20, mSearchControl.Height + 50);

            // Clear everything for new search.

            mSearchControl.ClearSearchCriteria();
            mSearchControl.ClearResults();

            // Enable option to return a Person object
            mSearchControl.AllowPersonAsPatient = true;

            // patientSelected and the cancel handler are the only code paths here that close the
            // form.
            EventHelper.RegisterEvent(mSearchControl, "PatientSelected", new DataSetContainerDelegate(patientSelected));
            EventHelper.RegisterEvent(mSearchControl, "CancelClicked", new EventHandler(mSearchControl_CancelClicked));

            // Created before ShowDialog because patientSelected writes into this instance while
            // the dialog is open.
            destinationDetails = new Compose.DestinationDetails();

            mSearchForm.BringToFront();
            // Blocks until one of the registered handlers closes the form.
            mSearchForm.ShowDialog();

            return destinationDetails;
        }

        private void mSearchControl_CancelClicked(object sender, EventArgs e)
        {
            mSearchForm.Close();
        }

        private void patientSelected(object sender, DataSetContainer aContext)
        {
            PatientDetail.PERSONDataTable patients = aContext.patientDetail.PERSON;
            // Uses the first PERSON row of the returned context as the chosen person.
            PatientDetail.PERSONRow selectedPerson = (PatientDetail.PERSONRow)patients.Rows[0];

            // The Mail Server utilizes the Person Key for sending email to the LOCAL_HISP
            destinationDetails.Destination = selectedPerson.PERSON_KEY.ToString();

            // The display name is the first name and last name joined by one space, for example
            // "Jane Doe".
            destinationDetails.DisplayName = selectedPerson.FIRST_NAME + " " + selectedPerson.LAST_NAME;
            mSearchForm.Close();
        }

        #endregion
    }
}
