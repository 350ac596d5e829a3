/*
 * Asks the user to confirm moving the order selected in the active worklist tab back to a pending
 * state, then sends that request to the server through the data store. Orders already in a
 * Requested or RequestedSigned status are refused before any server call. Known server error codes
 * found in the exception text become specific warning messages. For a status transition error, the
 * two status keys are pulled out of the message and shown by their descriptions. After a
 * successful request, the worklist is refreshed, the patient details are reloaded into the context
 * and the deceased-patient warning is run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Base;
using log4net;
using System.Text.RegularExpressions;
using Status = Velneto.LandeTor.Datastore.WebReference.Status;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
	/// <summary>
    /// This action is used to change the status of an order to "Scheduled" when the order is already in "Ordered" status. 
	/// </summary>
	public class MovetoPending: WorklistRelatedShellActionBase
	{
		#region IShellAction Implementations
		public override void Initialize(Dictionary<string,string> aArgs)
		{
		}
		public override void DoAction()
		{
            // The outer try/finally puts the cursor back to the default on every exit: the early
            // returns, the message-box returns and any exception that is rethrown.
            try
            {
                // DE2181 Fix
                if (!IsValidRowSelected())
                {
                    return;
                }
                //DE1476
                RISShellView.getInstance().Cursor = Cursors.WaitCursor;

				decimal lOrderID;
				lOrderID = 0;
				RISForm lForm = RISShellView.getInstance().getActiveTabPage();
				RISContext lRCS;
				lRCS=new RISContext();

				// Only worklist tabs are handled; on any other active tab the action does nothing
				// beyond setting and then resetting the cursor.
				if(lForm is BaseWorkListForm)//only this worklist?
				{
					BaseWorkListForm lorderssearchform;
					lorderssearchform=(BaseWorkListForm)lForm;
					lRCS=lorderssearchform.CurrentContext;

					if (lRCS == null)
					{
						MessageBoxCS.Show("Please select an item in the worklist");
						return;
					}


					lOrderID = lRCS.OrderID;//get orderid

					//DE3717: Able to remove action of Order Status modified MOU from selected order with Other status
					bool IsOrderStatus = false;
					// Both the raw status key and its core status are compared, so a status that
					// maps to Requested or RequestedSigned is refused as well.
					decimal coreStatus = StatusHelper.GetCoreStatus(lRCS.StatusKey);
					if ((lRCS.StatusKey == GUIConfiguration.getInstance().RequestedSignedStatusKey) ||
						(lRCS.StatusKey == GUIConfiguration.getInstance().RequestedStatusKey) ||
						(coreStatus == GUIConfiguration.getInstance().RequestedSignedStatusKey) ||
                            (coreStatus == GUIConfiguration.getInstance().RequestedStatusKey))
					{
						IsOrderStatus = true;
					}

					if (IsOrderStatus)
					{
						MessageBoxCS.Show("Order is already in Requested Status", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;						
					}

                    try
                    {
						// Yes and No both go ahead, and the answer is passed to the server call as
						// its boolean flag; Cancel stops without contacting the server.
						DialogResult result = MessageBoxCS.Show("Do you wish to replace Ordered with scheduled?", "Vue RIS", MessageBoxButtons.YesNoCancel);
						if (result == DialogResult.Cancel)
							return;

						RISDataStore.getInstance().orderSPSRequeued(lOrderID, result == DialogResult.Yes);

						// This refresh fires only when the requeue call returns without an
						// exception.
						GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                    }
                    catch (Exception oEx)
                    {
                        if (oEx.Message.Contains("StatusTransitionError"))
                        {
                            // The added 18 is the length of "<ExceptionMessage>", so the index
                            // lands on the first character after the opening tag, and the
                            // substring runs up to the closing tag.
                            int index = oEx.Message.IndexOf("<ExceptionMessage>") + 18;
                            string error = oEx.Message.Substring(index, oEx.Message.IndexOf("</ExceptionMessage>") - index);
                            // Only the first two runs of digits are used, as old and new status.
                            // For example, text containing "12" and then "15" gives old status 12
                            // and new status 15, and any later numbers are ignored.
                            MatchCollection matches = Regex.Matches(error, @"\d+");
                            if (matches.Count > 1)
                            {
                                decimal OldStatusID = Convert.ToDecimal(matches[0].Value);
                                decimal NewStatusID = Convert.ToDecimal(matches[1].Value);
                                Status statuses = new Status();
                                // The Status lookup table supplies the descriptions, so the user
                                // sees status names instead of numeric keys.
                                statuses = (Status)RISDataStore.getInstance().getLookupTable(statuses.DataSetName);
                                string OldStatus = statuses.STATUS.FindBySTATUS_KEY(OldStatusID).DESCRIPTION;
                                string NewStatus = statuses.STATUS.FindBySTATUS_KEY(NewStatusID).DESCRIPTION;
                                string ErrorMessage = GUIIntercept.ApplyTranslation("Cannot move from status {0} to status {1} for this study.");
                                ErrorMessage = string.Format(ErrorMessage, OldStatus, NewStatus);
                                MessageBoxCS.Show(ErrorMessage, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            else
                            {
                                // With fewer than two numbers in the text, the extracted error
                                // text is shown as it is, with trailing whitespace trimmed.
                                MessageBoxCS.Show(error.TrimEnd(), "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        else if (oEx.Message.Contains("CannotRequeueOrderAlreadyInProgress"))
                        {
                            MessageBoxCS.Show("There is a study in this order that has already started.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else if (oEx.Message.Contains("CannotRequeueOrderAlreadyInOrderWL"))
                        {
                            MessageBoxCS.Show("This order is already in Order status.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else if (oEx.Message.Contains("OrderWorklistRecordCannotBeLocked"))
                        {
                            MessageBoxCS.Show("This order has already been locked by another user.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else
                            throw oEx;
                    }
                    // 10818 fix - Get the latest data after the status is updated for this order.
                    lRCS.DSC = RISDataStore.getInstance().getPatientDetails(lRCS.PatientPK);
                    PatientWarning.warnDeceased(RISShellView.getInstance(), lRCS);//SCR-7134
				}
            }
            finally
            {
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
		}

		#endregion
	}
}
