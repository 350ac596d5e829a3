/*
 * Offers a letter-picking dialog after a save, when the visit's patient class is one of those
 * configured for prep letters. Each PreAction of the button subscribes
 * ParentContextForm_DataCommitted on the parent form. That handler decides whether to build and
 * show a DocumentPickerDialog, then unsubscribes itself, so each subscription covers a single
 * commit. The dialog receives the first order's key, or the form's WebServiceSaveRetVal converted
 * to decimal when that key is negative. Disposing the button clears the form references, drops
 * every registration and disposes any dialog still held.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using System;
using System.ServiceModel;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// Summary description for PrintPatientLetter.
    /// </summary>
    class PrintLettersHelper : ButtonHelper
    {       
        /// <summary>
        /// Holds the most recently built dialog so that aControl_Disposed can dispose it; it is
        /// replaced on each qualifying commit.
        /// </summary>
        private DocumentPickerDialog wDocPrintDialog = null;

        #region --------------- Constructors ----------------
        public PrintLettersHelper(ActionButton aButton)
            : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
            EventHelper.RegisterEvent(aButton, "PreAction", new EventHandler(aButton_PreAction));
        }         
        #endregion

        private void aButton_PreAction(object sender, EventArgs e)
        {
           // Subscribes on every PreAction; the handler removes the subscription at its end, so
           // repeated presses do not pile up handlers as long as each press reaches a commit.
           EventHelper.RegisterEvent(mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
        }     
        #region ------------------ Methods ------------------
        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton b = (ActionButton)sender;
            mControl = null;
            mForm = null;

            // Removes every event this helper registered through EventHelper, including a pending
            // DataCommitted subscription.
            EventHelper.UnRegisterAllEvents(this);

            // The dialog is disposed only if one was ever built and is not already in the middle
            // of disposing.
            if (wDocPrintDialog != null)
                if (!wDocPrintDialog.Disposing)
                    wDocPrintDialog.Dispose();
        }

        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
        }

        private void ParentContextForm_DataCommitted(object sender, EventArgs e)
        {
            // Reads the configured list of patient class keys from the system configuration; an
            // empty list leaves the flag false, so no dialog is built.
            string[] aPatientClassKeyList = ((SystemConfiguration)GUIConfiguration.getInstance()).PrepLetterForPatientClass;
            bool DisplayPrintPrepLetters = false;
            foreach (string patientClassKey in aPatientClassKeyList)
            {
                // Only the first visit row is checked, and the comparison is done on the string
                // form of the key. For example, a PATIENT_CLASS_KEY of 3 matches a configured
                // entry of "3".
                if (mForm.CurrentContext.DSC.visitDetail.VISIT[0].PATIENT_CLASS_KEY.ToString() == patientClassKey)
                {
                    DisplayPrintPrepLetters = true;
                    // The first match is enough, so the rest of the list is skipped.
                    break;
                }
            }
            if (DisplayPrintPrepLetters)
            {
                #region Performance Logging
                // The start time is taken before the dialog is built, so the logged duration
                // covers construction and the whole time the dialog is open.
                DateTime dlgStartTime = System.DateTime.Now;
                #endregion
                //FTD00034707-Printed prep letter display key.
                if (mForm.CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY < 0)
                    wDocPrintDialog = new DocumentPickerDialog(mForm.CurrentContext.DSC,
                                                                ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLetter,
                                                                true,
                                                                true,
                                                                Convert.ToDecimal(mForm.WebServiceSaveRetVal),
                                                                true);
                else
                    wDocPrintDialog = new DocumentPickerDialog(mForm.CurrentContext.DSC,
                                                                ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLetter,
                                                                true,
                                                                true,
                                                                mForm.CurrentContext.DSC.orderDetail.ORDERS[0].ORDER_KEY,
                                                                true);


                // Any authorization level other than 0 for the dialog's AccessibleName and the
                // current user disposes the dialog here, which makes the IsDisposed check below
                // skip showing it.
                if (AuthorizationManager.GetAuthLevel(wDocPrintDialog.AccessibleName, UserContext.getInstance().userPersonKey) !=0)
                {
                    wDocPrintDialog.Dispose();                    
                }
                if (!wDocPrintDialog.IsDisposed)
                {
                    // Hides statuses flagged as hidden before the dialog opens.
                    wDocPrintDialog.AllowShowingHiddenStatuses = false;
                    // Shows the dialog modally, owned by the form, so the end time below is taken
                    // only after the user closes it.
                    wDocPrintDialog.ShowDialog(mForm);
                    #region Performance Logging
                    DateTime dlgEndTime = System.DateTime.Now;
                    RISPerformanceLogManager.Log("Dialog - Print Letters on Save", dlgStartTime, dlgEndTime);
                    #endregion
                }

            }
            // Runs whether or not the dialog was shown, ending this commit's subscription until
            // the next PreAction subscribes again.
            EventHelper.UnRegisterEvent(mControl.ParentContextForm, "DataCommitted", new EventHandler(ParentContextForm_DataCommitted));
        }
        #endregion
    }
}
