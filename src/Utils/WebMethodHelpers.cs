/*
 * Static helpers that carry out order and study cancellation and letter-stream abort through the
 * data store, and wrap each call in dialogs, a wait cursor and logging. studyCancel and
 * orderCancel ask for Yes/No confirmation, call the store, and show either success or the
 * exception text. orderCancelledByKey and abortLetterStreamByOrderKey load the status lookup and,
 * when the target status has reasons, show a reason dialog. They then pass the chosen reason and
 * comment to doOrderCancelled or doAbortLetterStream, which make the store call, log any comment
 * against the patient and optionally confirm. HandleInvalidOrderCancellation turns a server
 * status-transition error into a readable message and rethrows any other exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Logging;
using System.Resources;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.Mainc;

namespace Velneto.LandeTor.UI.Utils
{
    public class WebMethodHelpers
    {
        private static readonly string cancelOrderMsg = "Are you sure that you want to cancel this Order?";
        private static readonly string cancelOrderWindowTitle = "Cancel Order";

        private static readonly string cancelStudyMsg = "Are you sure that you want to cancel this Study?";
        private static readonly string cancelStudyWindowTitle = "Cancel Study";

        /// <summary>
        /// Logs the key and returns the data store's patient details for that person unchanged.
        /// </summary>
        public static DataSetContainer getPatientDetails(decimal aPersonPK)
        {
            Logger.Log(101357, "aPersonPK:"+aPersonPK);            
            return RISDataStore.getInstance().getPatientDetails(aPersonPK);
        }

        /// <summary>
        /// Nothing happens unless the user answers Yes; the wait cursor is set on the parent
        /// control for the store call and reset afterwards on both the success and the error path.
        /// </summary>
        internal static void studyCancel(Control Parent, decimal aSPSID)
        {
            Logger.Log(101363, "aSPSID"+aSPSID);
            DialogResult result = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(cancelStudyMsg,
                                                                                   cancelStudyWindowTitle,
                                                                                   MessageBoxButtons.YesNo,
                                                                                   MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                try
                {
                    // Moves the scheduled step to the configured cancelled status, with
                    // rule-validation override disallowed.
                    RISDataStore.getInstance().spsStatusUpdatedByID(aSPSID,
                        ((SystemConfiguration)GUIConfiguration.getInstance()).CancelledStatusKey, RulesValidationOverride.DoNotAllowOverride);
                    
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Study Cancelled.");
                }
                catch (Exception ex)
                {
                    // Failures are logged twice, once with the message and once with the stack
                    // trace, then shown to the user through a translated format string.
                    Logger.Log(100528,"R2UI - WebMethodHelpers: studyCancel - Message:" + ex.Message);
                    Logger.Log(101566,"R2UI - WebMethodHelpers: studyCancel - Stack Trace:" + ex.StackTrace);
                    String formatMsgCantCancel = GUIIntercept.ApplyTranslation("Unable to cancel study at this time. {0}");
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(String.Format(formatMsgCantCancel, ex.Message), false);

                }
                Parent.Cursor = System.Windows.Forms.Cursors.Default;
            }

        }

        /// <summary>
        /// Same confirm, wait cursor, call, report pattern as studyCancel, but cancels using the
        /// whole order dataset passed in.
        /// </summary>
        internal static void orderCancel(Control Parent, DataSetContainer aDSC)
        {
            Logger.Log(101358);
            DialogResult result = Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(cancelOrderMsg,
                                                                                   cancelOrderWindowTitle,
                                                                                   MessageBoxButtons.YesNo,
                                                                                   MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                Parent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                try
                {
                    RISDataStore.getInstance().orderCancelled(aDSC);
                    
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Order Cancelled.  Please close this window without saving (temp)");
                }
                catch (Exception ex)
                {
                    Logger.Log(100528, "R2UI - WebMethodHelpers: orderCancel - Message:" + ex.Message);
                    Logger.Log(101566, "R2UI - WebMethodHelpers: orderCancel - Stack Trace:" + ex.StackTrace);
                    String formatMsgCantCancel = GUIIntercept.ApplyTranslation("Unable to cancel order at this time. {0}");
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(String.Format(formatMsgCantCancel, ex.Message), false);

                }
                Parent.Cursor = System.Windows.Forms.Cursors.Default;
            } 

        }
        
        /// <summary>
        /// Shorthand that shows the confirmation box and treats the justification as not rejected.
        /// </summary>
        internal static bool orderCancelledByKey(Control aParent, decimal aOrderKey)
        {
            return WebMethodHelpers.orderCancelledByKey(aParent, aOrderKey, true, false);
        }

        /// <summary>
        /// Shorthand that shows the confirmation box and treats the justification as not rejected.
        /// </summary>
        internal static bool abortLetterStreamByOrderKey(Control aParent, decimal aOrderKey)
        {
            return WebMethodHelpers.abortLetterStreamByOrderKey(aParent, aOrderKey, true, false);
        }

        /// <summary>
        /// Returns true only when the cancellation step succeeded; it returns false when the user
        /// dismisses the reason dialog or when a status-transition error was shown.
        /// </summary>
        internal static bool orderCancelledByKey(Control aParent, decimal aOrderKey, bool aShowConfirmation, bool bJustificationRejected)
        {
            Logger.Log(101360, "aOrderKey:"+aOrderKey);
            
            // need to get reason first

            StatusReason sr = new StatusReason();
            RISDataStore.getInstance().loadLookupTable(sr);

            Datastore.WebReference.Status ds = new Datastore.WebReference.Status();
            // The loaded status table is also handed to doOrderCancelled so transition errors can
            // show status descriptions.
            RISDataStore.getInstance().loadLookupTable(ds);

            // Picks the row for the configured cancelled-by-RIS status; its key decides which
            // reasons the dialog offers.
            Datastore.WebReference.Status.STATUSRow[] rowsStatus = (Datastore.WebReference.Status.STATUSRow[])ds.STATUS.Select("STATUS_KEY = '" + ((SystemConfiguration)GUIConfiguration.getInstance()).CancelledByRISStatusKey + "'");
            RISContext context = RISShellView.getInstance().CurrentContext;
            // The comment length is capped at the patient-log comment column's maximum so the
            // entered text fits when stored.
            StatusReasonDialogWithPreview statusReasonDialog = new StatusReasonDialogWithPreview(rowsStatus[0].STATUS_KEY, Velneto.LandeTor.Datastore.DSDetails.OrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.MaxLength, context, 0);
            // When the status has no reasons, no dialog is shown and cancellation goes ahead with
            // reason key 0 and an empty comment, which selects the reason-less store call.
            if (statusReasonDialog.hasReasonList)
            {
                statusReasonDialog.ShowIcon = true;
                statusReasonDialog.ShowInTaskbar = true;

                // Any result other than OK leaves the order untouched and returns false.
                if (statusReasonDialog.ShowDialog() == DialogResult.OK)
                {
                    
                    return WebMethodHelpers.doOrderCancelled(aParent, aOrderKey, statusReasonDialog.SelectedReason.Value, statusReasonDialog.Comment, ds, aShowConfirmation, bJustificationRejected);
                    
                }
                else
                    return false;
            }
            else
            {
                return WebMethodHelpers.doOrderCancelled(aParent, aOrderKey, 0, "", ds, aShowConfirmation, bJustificationRejected);
            }
        }

        /// <summary>
        /// Same flow as orderCancelledByKey, but targets the configured letter-stream-aborted
        /// status and finishes in doAbortLetterStream.
        /// </summary>
        internal static bool abortLetterStreamByOrderKey(Control aParent, decimal aOrderKey, bool aShowConfirmation, bool bJustificationRejected)
        {
            Logger.Log(124345, "aOrderKey:" + aOrderKey);

           
            StatusReason sr = new StatusReason();
            RISDataStore.getInstance().loadLookupTable(sr);

            Datastore.WebReference.Status ds = new Datastore.WebReference.Status();
            RISDataStore.getInstance().loadLookupTable(ds);

            Datastore.WebReference.Status.STATUSRow[] rowsStatus = (Datastore.WebReference.Status.STATUSRow[])ds.STATUS.Select("STATUS_KEY = '" + ((SystemConfiguration)GUIConfiguration.getInstance()).LetterStreamAbortedStatusKey + "'");
            RISContext context = RISShellView.getInstance().CurrentContext;
            StatusReasonDialogWithPreview statusReasonDialog = new StatusReasonDialogWithPreview(rowsStatus[0].STATUS_KEY, Velneto.LandeTor.Datastore.DSDetails.OrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.MaxLength, context, 0);
            if (statusReasonDialog.hasReasonList)
            {
                statusReasonDialog.ShowIcon = true;
                statusReasonDialog.ShowInTaskbar = true;

                if (statusReasonDialog.ShowDialog() == DialogResult.OK)
                {

                    return WebMethodHelpers.doAbortLetterStream(aParent, aOrderKey, statusReasonDialog.SelectedReason.Value, statusReasonDialog.Comment, ds, aShowConfirmation, bJustificationRejected);

                }
                else
                    return false;
            }
            else
            {
                return WebMethodHelpers.doAbortLetterStream(aParent, aOrderKey, 0, "", ds, aShowConfirmation, bJustificationRejected);
            }
        }
        //RIS 11.2 will record the status reason with the patient log associated with this action
        private static bool doOrderCancelled(Control aParent, decimal aOrderKey, decimal aReasonKey, string aReasonScreenComment, Datastore.WebReference.Status aDSStatus, bool aShowConfirmation, bool bJustificationRejected)
        {
            // A reason key of 0 selects the store call without a reason; any other value is passed
            // through as the status reason.
            aParent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            bool bSuccess = false;
            if (aReasonKey == 0)
            {
                try
                {
                    // With a rejected justification no store call is made here, yet bSuccess is
                    // still set, so the comment and confirmation steps below still run.
                    if (bJustificationRejected)
                    {
                    }
                    else // the offline mainc status change service call replaces this,with the source system prediag, predon statuses changed to cancel
                    {
                        RISDataStore.getInstance().orderCancelledByKey(aOrderKey);
                    }
                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    // A status-transition error is shown and leaves bSuccess false; any other
                    // exception is rethrown by the handler and leaves this method.
                    HandleInvalidOrderCancellation(ex, aDSStatus);
                }
            }
            else
            {
                try
                {
                    if (bJustificationRejected)
                    {
                    }
                    else // the offline mainc status change service call replaces this,with the source system prediag,predon statuses changed to cancel
                    {
                        RISDataStore.getInstance().orderCancelledWithReason(aOrderKey, aReasonKey);
                    }
                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    HandleInvalidOrderCancellation(ex, aDSStatus);
                }
            }

            // On failure the cursor is reset and no patient-log comment is written.
            if (!bSuccess)
            {
                aParent.Cursor = System.Windows.Forms.Cursors.Default;
                return false;
            }

            // The comment is logged only when non-empty; the person key is read from the first
            // PERSON row of the order's patient detail, and comment type and section code come
            // from configuration and SectionManager.
            if (aReasonScreenComment.Length > 0)
            {
                Velneto.LandeTor.Datastore.WebReference.PatientDetail pDetail = RISDataStore.getInstance().getOrderDetail(aOrderKey).patientDetail;
                decimal personKey = Decimal.Parse(pDetail.PERSON[0][Velneto.LandeTor.Datastore.DSDetails.PatientDetail.PERSON.PERSON_KEYColumn.ColumnName].ToString());
                RISDataStore.getInstance().addPatientLogCommentWithOrgStruct(personKey, 
                    aOrderKey, ((SystemConfiguration)GUIConfiguration.getInstance()).CancelOrderCommentType,
                    aReasonScreenComment.ToString(), SectionManager.Instance.SectionCode);
            }
            // Callers can suppress this box, for example when cancelling as part of a larger
            // action.
            if(aShowConfirmation)
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Order Cancelled.", @"Vue RIS", 
                                                                                   MessageBoxButtons.OK,MessageBoxIcon.Asterisk);

            aParent.Cursor = System.Windows.Forms.Cursors.Default;

            return true;
        }

        /// <summary>
        /// Mirrors doOrderCancelled for letter streams, but always makes a store call:
        /// abortLetterStream when the reason key is 0, abortLetterStreamWithReason otherwise.
        /// </summary>
        private static bool doAbortLetterStream(Control aParent, decimal aOrderKey, decimal aReasonKey, string aReasonScreenComment, Datastore.WebReference.Status aDSStatus, bool aShowConfirmation, bool bJustificationRejected)
        {
            aParent.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            bool bSuccess = false;
            if (aReasonKey == 0)
            {
                try
                {
                    RISDataStore.getInstance().abortLetterStream(aOrderKey);
                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    HandleInvalidOrderCancellation(ex, aDSStatus);
                }
            }
            else
            {
                try
                {
                    RISDataStore.getInstance().abortLetterStreamWithReason(aOrderKey, aReasonKey);
                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    HandleInvalidOrderCancellation(ex, aDSStatus);
                }
            }

            if (!bSuccess)
            {
                aParent.Cursor = System.Windows.Forms.Cursors.Default;
                return false;
            }

            // The comment is stored with the same cancel-order comment type used for order
            // cancellation.
            if (aReasonScreenComment.Length > 0)
            {
                Velneto.LandeTor.Datastore.WebReference.PatientDetail pDetail = RISDataStore.getInstance().getOrderDetail(aOrderKey).patientDetail;
                decimal personKey = Decimal.Parse(pDetail.PERSON[0][Velneto.LandeTor.Datastore.DSDetails.PatientDetail.PERSON.PERSON_KEYColumn.ColumnName].ToString());
                RISDataStore.getInstance().addPatientLogCommentWithOrgStruct(personKey, 
                    aOrderKey, ((SystemConfiguration)GUIConfiguration.getInstance()).CancelOrderCommentType,
                    aReasonScreenComment.ToString(), SectionManager.Instance.SectionCode);
            }
        
            if(aShowConfirmation)
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Letter stream aborted.", @"Vue RIS", 
                                                                                   MessageBoxButtons.OK,MessageBoxIcon.Asterisk);

            aParent.Cursor = System.Windows.Forms.Cursors.Default;

            return true;
        }

        /// <summary>
        /// Only exceptions whose message names the status-transition error type are handled here.
        /// The two status keys are read from the text between the ExceptionMessage tags. For
        /// example, the inner text "from 10 to 20" splits on spaces, "10" fills fromStatus and "20"
        /// fills toStatus, and the box shows both keys with their lookup descriptions.
        /// </summary>
        private static void HandleInvalidOrderCancellation(Exception ex, Datastore.WebReference.Status dsStatus)
        {
            if (ex.Message.Contains("<ExceptionType>Velneto.LandeTor.DB.StatusTransitionError</ExceptionType>"))
            {
                // Adding 18, the length of the opening "<ExceptionMessage>" tag, moves the start
                // to the first character of the inner text.
                int positionExMessStart = ex.Message.IndexOf("<ExceptionMessage>") + 18;
                int positionExMessEnd = ex.Message.IndexOf("</ExceptionMessage>");
                string[] statusesInMessage = ex.Message.Substring(positionExMessStart, positionExMessEnd - positionExMessStart).Split(' ');
                decimal fromStatus = new decimal(), toStatus = new decimal();
                foreach (string statusS in statusesInMessage)
                {
                    decimal tempStatus;
                    Boolean decParsed = decimal.TryParse(statusS.ToString(), out tempStatus);
                    if (decParsed == true)
                    {
                        // Zero marks an unfilled slot, so the first two non-zero numbers found
                        // become from and to, and any later numbers are ignored.
                        if (fromStatus == 0)
                        {
                            fromStatus = tempStatus;
                        }
                        else if (toStatus == 0)
                        {
                            toStatus = tempStatus;
                        }
                    }
                }
                // Both keys are looked up in the status table passed in by the caller, so that
                // table must contain them for the descriptions to be read.
                Datastore.WebReference.Status.STATUSRow fromStatusRow = dsStatus.STATUS.FindBySTATUS_KEY(fromStatus);
                Datastore.WebReference.Status.STATUSRow toStatusRow = dsStatus.STATUS.FindBySTATUS_KEY(toStatus);
                string fromDisplay = fromStatus.ToString() + " (" + fromStatusRow.DESCRIPTION + ")";
                string toDisplay = toStatus.ToString() + " (" + toStatusRow.DESCRIPTION + ")";
                String formatMsgCantChange = GUIIntercept.ApplyTranslation("Cannot move from Status_key {0} to Status_key {1} for this study");
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(String.Format(formatMsgCantChange, fromDisplay, toDisplay), "Invalid Study Transition",
                                                                             MessageBoxButtons.OK, MessageBoxIcon.Error, false);
            }
            else
            {
                // Every exception that is not a status-transition error goes back to the caller of
                // the do... method.
                throw ex;
            }
        }
    }
}
