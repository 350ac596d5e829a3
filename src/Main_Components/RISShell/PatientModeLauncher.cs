#region Using Directives

using System;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.UI.Views.ViewHelpers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
	/// <summary>
	/// Opens the patient history for one recent-patient menu entry and, once its worklist has
	/// retrieved, selects the row matching the saved context. One instance is created per menu
	/// entry and kept in that entry's Tag.
	/// </summary>
	internal class PatientModeLauncher
	{
		public RISContext mContext;
		private EventHandler mRetrieveFinishedEventHandler;
        private String mPacsSPSId = null;
				
		public PatientModeLauncher(RISContext aContext)
		{
			mContext = aContext;
			mRetrieveFinishedEventHandler = new EventHandler(patientModeControl_OnRetrieveFinished);
		}

        /// <summary>
        /// The PACS SPS id is only used as the last key tried when matching a row; with the
        /// one-argument constructor it stays null and that step is skipped.
        /// </summary>
        public PatientModeLauncher(RISContext aContext, String aPacsSPSId)
            : this(aContext)
        {
            mPacsSPSId = aPacsSPSId;
        }

		public void OnContextHistoryItemSelected (object sender, EventArgs e)
		{
			launchPatientMode(mContext);
		}


		/// <summary>
		/// A context with no PatientPK is filled from the patient ID before launching, so the
		/// history screen has patient detail to open.
		/// </summary>
		private void launchPatientMode(RISContext aPatientModeContext)
		{
			// Load PatientDetail if not already loaded (guarantee that we can hit patient)
			if (aPatientModeContext.PatientPK <= 0)
			{
				DataSetContainer dsc = RISDataStore.getInstance().getPatientDetailByPrimaryPatientID(aPatientModeContext.PatientID);
				aPatientModeContext.DSC = dsc;
			}

            // This value is never read; only the page fetched after the launch is used.
            RISForm activePage = RISShellView.getInstance().getActiveTabPage();

			// The context must be current before the launch, because the history page opens on the
			// shell's current context.
			RISShellView.getInstance().CurrentContext = aPatientModeContext;

            NavItemLauncher.Instance.DoFailSafeLaunch("Patient History", 521m);
			// The active page is read again after the launch, because the launch normally replaces
			// it with the history worklist.
			RISForm activeTabPage = RISShellView.getInstance().getActiveTabPage();

			if (activeTabPage is BaseWorkListForm)
			{
				BaseWorkListControl workListControl = ((BaseWorkListForm)activeTabPage).WorkListControl;
				// Row selection has to wait until the grid has data, so it runs from
				// OnRetrieveFinished instead of right away.
				workListControl.OnRetrieveFinished += mRetrieveFinishedEventHandler;
				((BaseWorkListForm)activeTabPage).Disposed += new EventHandler(wPatientModeControl_Disposed);
			}
		}

		/// <summary>
		/// When our patient history form is disposed - that _should_ mean that a patient has been launched
		/// replacing it with a work list, so if this notification arrives AND we haven't already handled the 
		/// first OnRetrieveFinished, we need remove our event handler.
		/// </summary>
		/// <param name="sender">
		/// PatientHistoryForm have been closed
		/// or
		/// PatientHistoryForm has been collapsed 
		/// if Site does no allow immediate users into patient mode
		///(Sometimes, if NEW Context not found, Site does not allow immediate users into patient mode)
		/// </param>
		/// <param name="e"></param>
		private void wPatientModeControl_Disposed(object sender, EventArgs e)
		{
			// The Disposed event is hooked on the form, so the sender is usually the form; the
			// direct control check covers a control being passed.
			BaseWorkListControl workListControl = sender as BaseWorkListControl;

			if (workListControl == null)
			{
				if (sender is BaseWorkListForm)
				{
					workListControl = ((BaseWorkListForm)sender).WorkListControl;
				}
			}

			if (workListControl != null)
			{
				// Detaching here stops the launcher from acting on a worklist that closed before
				// its first retrieve finished.
				workListControl.OnRetrieveFinished -= mRetrieveFinishedEventHandler;
			}
		}

		/// <summary>
		/// Runs only once per launch: the handler detaches itself before doing anything else.
		/// </summary>
		private void patientModeControl_OnRetrieveFinished(object sender, EventArgs e)
		{
			BaseWorkListControl workListCtrl = sender as BaseWorkListControl;

			((BaseWorkListControl)sender).OnRetrieveFinished -= mRetrieveFinishedEventHandler;

			//Note: If the BaseWorkListForm is clsoed we don't want the CurrentContext to be set to the context in the recent
			//patient menu
			if (workListCtrl != null && (workListCtrl.IsDisposed || workListCtrl.Disposing))
			{
				return;
			}
			else
				selectUltraGridRowForContext(((BaseWorkListControl)sender).UltraGridObject, mContext);

		}

		/// <summary>
		/// Tries the context's keys in a fixed order (PPS, SPS, requested procedure, order,
		/// accession, visit, PACS SPS) and stops at the first grid row whose column value, as text,
		/// equals the key. A step whose column is missing from band 0 is skipped.
		/// </summary>
		private void selectUltraGridRowForContext(UltraGrid aUltraGrid, RISContext aContext)
		{
			RowsCollection rows = aUltraGrid.Rows;
			Boolean contextRowFound = false;
			String visitKeyString = aContext.PPSKEY.ToString();
			String visitKeyColName = DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName;

			// Unselect currently selected default site row
			SelectedRowsCollection selectedRows = aUltraGrid.Selected.Rows;
			// The enumerator is kept so the same rows can be selected again if no key matches.
			RowEnumerator selectedRowEnum = selectedRows.GetEnumerator();
			while (selectedRowEnum.MoveNext())
			{
				selectedRowEnum.Current.Selected = false;
			}

			// 1st try PPS tied back to current search (active series)
			if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(visitKeyColName))
			{
				foreach (UltraGridRow aRow in rows)
				{
					// Cell values are compared as strings, so an empty cell never matches a
					// nonzero key.
					if (aRow.Cells[visitKeyColName].Value.ToString().Equals(visitKeyString))
					{
						aRow.Selected = true;
						aUltraGrid.ActiveRow = aRow;
						contextRowFound = true;
						break;
					}
				}
			}

			// 2nd see if the SPS row can be found (common for inpatients)
			if (!contextRowFound)
			{
				String spsIDString = aContext.SPSID.ToString();
				String spsIDColName = DSDetails.SPSDetail.SPS.SPS_IDColumn.ColumnName;
				if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(spsIDColName))
				{
					foreach (UltraGridRow aRow in rows)
					{
						if (aRow.Cells[spsIDColName].Value.ToString().Equals(spsIDString))
						{
							aRow.Selected = true;
							aUltraGrid.ActiveRow = aRow;
							contextRowFound = true;
							break;
						}
					}
				}

				// 3rd see if the protocol row can be found
				if (!contextRowFound)
				{
					String reqProcIDString = aContext.RequestedProcID.ToString();
					String reqProcColName = DSDetails.SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName;
					if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(reqProcColName))
					{
						foreach (UltraGridRow aRow in rows)
						{
							if (aRow.Cells[reqProcColName].Value.ToString().Equals(reqProcIDString))
							{
								aRow.Selected = true;
								aUltraGrid.ActiveRow = aRow;
								contextRowFound = true;
								break;
							}
						}
					}

					// 4th see if the order row can be found
					if (!contextRowFound)
					{
						String orderKeyString = aContext.OrderID.ToString();
						String orderColName = DSDetails.OrderDetail.ORDERS.ORDER_KEYColumn.ColumnName;
						if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(orderColName))
						{
							foreach (UltraGridRow aRow in rows)
							{
								if (aRow.Cells[orderColName].Value.ToString().Equals(orderKeyString))
								{
									aRow.Selected = true;
									aUltraGrid.ActiveRow = aRow;
									contextRowFound = true;
									break;
								}
							}
						}

						// 5th see if the Accession Number can be found
						if (!contextRowFound)
						{
							String accessionString = aContext.AccessionNumber.ToString();
							String accessionColName = DSDetails.OrderDetail.ORDERS.ACCESSION_NUMBERColumn.ColumnName;
							if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(accessionColName))
							{
								foreach (UltraGridRow aRow in rows)
								{
									if (aRow.Cells[accessionColName].Value.ToString().Equals(accessionString))
									{
										aRow.Selected = true;
										aUltraGrid.ActiveRow = aRow;
										contextRowFound = true;
										break;
									}
								}
							}

							// 6th see if the visit row can be found
							if (!contextRowFound)
							{
								String visitKeyString2 = aContext.VisitID;
								String visitKeyColName2 = DSDetails.VisitDetail.VISIT.VISIT_KEYColumn.ColumnName;
								if (aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(visitKeyColName2))
								{
									foreach (UltraGridRow aRow in rows)
									{
										// The visit and PACS SPS steps check for a null cell value
										// first; the earlier steps call ToString on the value
										// directly.
										if (aRow.Cells[visitKeyColName2].Value != null && aRow.Cells[visitKeyColName2].Value.ToString().Equals(visitKeyString2))
										{
											aRow.Selected = true;
											aUltraGrid.ActiveRow = aRow;
											contextRowFound = true;
											break;
										}
									}
								}

                                // 7th see if the pacs sps row can be found
                                if (!contextRowFound)
                                {
                                    String pacsSpsIDColName = DSDetails.SPSDetail.SPS.PACS_SPS_IDColumn.ColumnName;
                                    if (mPacsSPSId != null && aUltraGrid.DisplayLayout.Bands[0].Columns.Exists(pacsSpsIDColName))
                                    {
                                        foreach (UltraGridRow aRow in rows)
                                        {
                                            if (aRow.Cells[pacsSpsIDColName].Value != null && aRow.Cells[pacsSpsIDColName].Value.ToString().Equals(mPacsSPSId))
                                            {
                                                aRow.Selected = true;
                                                aUltraGrid.ActiveRow = aRow;
                                                contextRowFound = true;
                                                break;
                                            }
                                        }
                                    }

									if (!contextRowFound)
									{
										// 8th give up and reselect the rows that were selected perhaps by active worklist.
										// It should at least take us to the right window.
										selectedRowEnum.Reset();
										while (selectedRowEnum.MoveNext())
										{
											selectedRowEnum.Current.Selected = true;
										}
									}
                                }
							}
						}
					}
				}
			}
		}
	}
}
