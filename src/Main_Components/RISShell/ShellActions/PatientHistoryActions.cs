/*
 * Holds shell actions that the RIS shell sets up with Initialize and then runs with DoAction.
 * PatientHistoryActions links or unlinks a patient-history study with the study open in the active
 * context-aware form, or adds or removes that study in the conference row's MARKED_STUDIES list.
 * RemoveFromConference sends the selected worklist rows to be removed from the active tab's
 * conference. ShowContextMenuExtender builds and initializes a named extender.
 * ShowDateWorklistControl opens a calendar and, when a date is picked, runs another configured
 * shell action with that date as the filter value. ShowTransactionHistory opens a modal history
 * dialog for the current study. All of them go through the RISShellView and RISDataStore
 * singletons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Utils;


namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{

	/// <summary>
	/// Worklist specific actions
	/// </summary>
	public class PatientHistoryActions : WorklistRelatedShellActionBase
	{
		/// <summary>
		/// Set from the "Mode" argument. The switch in DoAction handles LINK, UNLINK, MARK_STUDY
		/// and UNMARK_STUDY; an empty or unknown value only toggles the wait cursor.
		/// </summary>
		private string mAction = string.Empty;
		private string mFilterColumnName = "PPS_KEY";
		/// <summary>
		/// Set in Initialize from the patient-history context's PPSKEY.
		/// </summary>
		private decimal mPPSValue = 0;
		/// <summary>
		/// The patient-history row context captured at Initialize time. DoAction works between this
		/// context and the active form's own context, so the two must not be confused.
		/// </summary>
		private RISContext mContext = null;

		public override void Initialize(Dictionary<string, string> aArgs)
		{
            // The context is read when the action is set up, not when it runs. Whichever worklist
            // is current at that moment decides which study gets linked or marked.
            mContext = RISShellView.getInstance().CurrentContext;

			// This is a prefix check, so any worklist whose name begins with this text is
			// accepted. The exception stops setup before DoAction can run.
			if (!mContext.WorklistName.StartsWith("PatientHistory WL"))
				throw new Exception("Wrong context is active please try reselecting a row in patient history and try again.");

			if (aArgs.ContainsKey("Mode"))
				mAction = aArgs["Mode"];

			// The field starts as "PPS_KEY" and this class never assigns it, so the PPS key is
			// copied here.
			if (this.mFilterColumnName == "PPS_KEY")
				this.mPPSValue = mContext.PPSKEY;
		}

		public override void DoAction()
		{
            // The finally block restores the default cursor even after the early returns inside
            // the try.
            try
            {
                if (!IsValidRowSelected())
                    return;

                RISShellView.getInstance().Cursor = Cursors.WaitCursor;

                // Only ContextAwareForm tabs are handled. Any other active tab makes DoAction do
                // nothing.
                RISForm tab = RISShellView.getInstance().getActiveTabPage();
                if (tab is ContextAwareForm)
                {
                    ContextAwareForm aColorBoxWLForm = (ContextAwareForm)tab;


                    RISContext currCtx = aColorBoxWLForm.CurrentContext;

                    // A detached row no longer belongs to the grid's table, for example after the
                    // data is reloaded. It is found again by key in the first table of the grid's
                    // DataSet; for key 1234 the filter is "SITE_WORKLIST_KEY = 1234". If no row
                    // matches, an error is shown and the action stops.
                    if (currCtx.WorklistRow.RowState == DataRowState.Detached)
                    {
                        DataRow[] dt = ((DataSet)aColorBoxWLForm.WorklistForm.WorkListControl.ultraGrid1.DataSource).Tables[0].Select("SITE_WORKLIST_KEY = " + currCtx.SiteWorklistKey);
                        if (dt.Length > 0)
                        {
                            currCtx.WorklistRow = dt[0];
                        }
                        else
                        {
                            MessageBoxCS.Show("Error retrieving context");
                            return;
                        }
                    }


                    if (currCtx == null)
                    {
                        MessageBoxCS.Show("Please select an item in the worklist");
                        return;
                    }

                    switch (this.mAction)
                    {
                        case "LINK":
                            Link(aColorBoxWLForm, currCtx);
                            break;
                        case "UNLINK":
                            UnLink(aColorBoxWLForm, currCtx);
                            break;
                        // Marking only applies to diagnose, presentation and blind-read forms that
                        // have a conference key other than 0. Every other case falls through
                        // without a change.
                        case "MARK_STUDY":
                            {
                                ContextAwareForm cCurrActive = aColorBoxWLForm as ContextAwareDiagnose;
                                if (cCurrActive == null)
                                    cCurrActive = aColorBoxWLForm as ContextAwarePresentation;
                                if (cCurrActive == null)
                                    cCurrActive = aColorBoxWLForm as ContextAwareBlindRead;

                                if (cCurrActive != null)
                                {

                                    if (cCurrActive.CurrentContext.ConferenceKey != 0)
                                    {
                                        // A new, default WorklistFilter and its container's
                                        // PageNum are passed, so the conference worklist is
                                        // fetched with default filtering and paging.
                                        WorklistContainer filter = new WorklistContainer();
                                        filter.Filter = new WorklistFilter();
                                        WorklistTable wt = new WorklistTable();
                                        DateTime tmpEffectiveDate = DateTime.MinValue;
                                        // A non-null EFFECTIVE_DATE picks the dated conference
                                        // calls for both reading and saving. Otherwise
                                        // tmpEffectiveDate stays MinValue, which later selects the
                                        // undated save.
                                        if (cCurrActive.CurrentContext.WorklistRow.Table.Columns.Contains("EFFECTIVE_DATE") && !cCurrActive.CurrentContext.WorklistRow.IsNull("EFFECTIVE_DATE"))
                                        {
                                            tmpEffectiveDate = DateTime.Parse(cCurrActive.CurrentContext.WorklistRow["EFFECTIVE_DATE"].ToString());
                                            wt.Merge(RISDataStore.getInstance().getConferenceWorklistByDate(cCurrActive.CurrentContext.ConferenceKey, tmpEffectiveDate, filter.Filter, filter.PageNum).Worklist);
                                        }
                                        else
                                            wt.Merge(RISDataStore.getInstance().getConferenceWorklist(cCurrActive.CurrentContext.ConferenceKey, filter.Filter, filter.PageNum).Worklist);
                                        // Finds the form's study among the conference rows. When
                                        // the study is not in that conference (null), nothing is
                                        // written.
                                        WorklistTable.SITE_WORKLISTRow dr = wt.SITE_WORKLIST.FindBySITE_WORKLIST_KEY(cCurrActive.CurrentContext.SiteWorklistKey);
                                        if (dr != null)
                                        {
                                            string currMarkedStudies = dr["MARKED_STUDIES"].ToString();

                                            // The append is skipped when the SPSID already
                                            // appears as an entry, so marking twice does not add it again.
                                            if (!("," + currMarkedStudies + ",").Contains("," + mContext.SPSID.ToString() + ","))
                                            {
                                                // Example: "101,205" with SPSID 7 becomes
                                                // "101,205,7". An empty list becomes ",7", and
                                                // TrimStart then reduces it to "7".
                                                currMarkedStudies += "," + mContext.SPSID.ToString();
                                                currMarkedStudies = currMarkedStudies.TrimStart(new char[] { ',' });
                                                dr["MARKED_STUDIES"] = currMarkedStudies;
                                                // The table is rebuilt so it holds only the changed
                                                // row. That single row is what goes to the
                                                // conference save.
                                                wt = new WorklistTable();
                                                wt.Merge(new DataRow[] { dr });
                                                if (tmpEffectiveDate != DateTime.MinValue)
                                                {
                                                    RISDataStore.getInstance().AddStudiesToDatedConference(cCurrActive.CurrentContext.ConferenceKey, tmpEffectiveDate, wt);
                                                }
                                                else
                                                    RISDataStore.getInstance().AddStudiesToConference(cCurrActive.CurrentContext.ConferenceKey, wt);
                                                // The flag and the MARKED column are set on the
                                                // patient-history context (mContext), not on the
                                                // form's context.
                                                FlagCreator.getInstance().AddFlagToContext(mContext, GUIConfiguration.getInstance().MarkedStudyFlag);
                                                if (mContext.WorklistRow.Table.Columns.Contains("MARKED"))
                                                    mContext.WorklistRow["MARKED"] = "Y";
                                            }
                                        }
                                    }

                                }
                            }
                            break;
                        case "UNMARK_STUDY":
                            {
                                // Picks the form in the same way as MARK_STUDY, with the same
                                // conference-key and row-found conditions.
                                ContextAwareForm cCurrActive = aColorBoxWLForm as ContextAwareDiagnose;
                                if (cCurrActive == null)
                                    cCurrActive = aColorBoxWLForm as ContextAwarePresentation;
                                if (cCurrActive == null)
                                    cCurrActive = aColorBoxWLForm as ContextAwareBlindRead;

                                if (cCurrActive != null)
                                {

                                    if (cCurrActive.CurrentContext.ConferenceKey != 0)
                                    {
                                        WorklistContainer filter = new WorklistContainer();
                                        filter.Filter = new WorklistFilter();
                                        WorklistTable wt = new WorklistTable();
                                        DateTime tmpEffectiveDate = DateTime.MinValue;
                                        if (cCurrActive.CurrentContext.WorklistRow.Table.Columns.Contains("EFFECTIVE_DATE") && !cCurrActive.CurrentContext.WorklistRow.IsNull("EFFECTIVE_DATE"))
                                        {
                                            tmpEffectiveDate = DateTime.Parse(cCurrActive.CurrentContext.WorklistRow["EFFECTIVE_DATE"].ToString());
                                            wt.Merge(RISDataStore.getInstance().getConferenceWorklistByDate(cCurrActive.CurrentContext.ConferenceKey, tmpEffectiveDate, filter.Filter, filter.PageNum).Worklist);
                                        }
                                        else
                                            wt.Merge(RISDataStore.getInstance().getConferenceWorklist(cCurrActive.CurrentContext.ConferenceKey, filter.Filter, filter.PageNum).Worklist);                                        WorklistTable.SITE_WORKLISTRow dr = wt.SITE_WORKLIST.FindBySITE_WORKLIST_KEY(cCurrActive.CurrentContext.SiteWorklistKey);
                                        if (dr != null)
                                        {
                                            string currMarkedStudies = dr["MARKED_STUDIES"].ToString();

                                            // Commas are added around both sides so that SPSID 7
                                            // does not match inside "17" or "70".
                                            if (("," + currMarkedStudies + ",").Contains("," + mContext.SPSID.ToString() + ","))
                                            {
                                                //remove it
                                                int index = ("," + currMarkedStudies + ",").IndexOf("," + mContext.SPSID.ToString() + ",");
                                                // Because the list is wrapped with one leading
                                                // comma, index is also the start of the SPSID entry
                                                // in the unwrapped text. The removal length begins
                                                // as the entry's length.
                                                int lengthToRemove = mContext.SPSID.ToString().Length;

                                                // When the entry is not first, the cut is widened to
                                                // take in the comma before it. For "101,7,205" the
                                                // index is 3 and the length 2, so ",7" is removed
                                                // and "101,205" is left.
                                                if (index > 0)
                                                {
                                                    index--;
                                                    lengthToRemove++;

                                                }
                                                else if (lengthToRemove < ((WorklistTable.SITE_WORKLISTRow)dr)["MARKED_STUDIES"].ToString().Length)
                                                {
                                                    // When the entry is first but not the only one, the
                                                    // comma after it is also removed: "7,101" becomes
                                                    // "101". A lone "7" keeps length 1 and becomes "".
                                                    lengthToRemove++;
                                                }

                                                // The text is cut at the first entry equal to the
                                                // SPSID.
                                                currMarkedStudies = currMarkedStudies.Substring(0, index) + currMarkedStudies.Substring(index + lengthToRemove);

                                                dr["MARKED_STUDIES"] = currMarkedStudies;
                                                wt = new WorklistTable();
                                                wt.Merge(new DataRow[] { dr });
                                                if (tmpEffectiveDate != DateTime.MinValue)
                                                {
                                                    RISDataStore.getInstance().AddStudiesToDatedConference(cCurrActive.CurrentContext.ConferenceKey, tmpEffectiveDate, wt);
                                                }
                                                else
                                                    RISDataStore.getInstance().AddStudiesToConference(cCurrActive.CurrentContext.ConferenceKey, wt);
                                                // Reverses the marking: the flag is removed from the
                                                // patient-history context and MARKED is cleared.
                                                FlagCreator.getInstance().RemoveFlagFromContext(mContext, GUIConfiguration.getInstance().MarkedStudyFlag);
                                                if (mContext.WorklistRow.Table.Columns.Contains("MARKED"))
                                                    mContext.WorklistRow["MARKED"] = string.Empty;
                                            }
                                        }
                                    }

                                }
                            }
                            break;

                    }
                }
            }
            finally
            {
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }

		/// <summary>
		/// Runs the unlink only after IsStudyValidForUnlink passes. Both a failed check and a
		/// failed unlink show the helper's message in the same dialog.
		/// </summary>
		private void UnLink(ContextAwareForm aWLForm, RISContext aFormContext)
		{
			string msg = string.Empty;
			if (Utils.LinkValidationHelper.IsStudyValidForUnlink(aFormContext, this.mContext, out msg))
			{
				if (!Utils.LinkValidationHelper.Unlink(aFormContext, this.mContext, out msg))
				{
					MessageBoxCS.Show(msg, "Unlink Failed", MessageBoxButtons.OK, true);
				}
			}
			else
			{
				MessageBoxCS.Show(msg, "Unlink Failed", MessageBoxButtons.OK, true);
			}
		}

		/// <summary>
		/// Checks that the link is valid, then takes a link lock over both studies' worklist keys
		/// before linking. The link goes ahead if the lock was obtained or is already held by the
		/// current user.
		/// </summary>
		private void Link(ContextAwareForm aWLForm, RISContext aFormContext)
		{
            if (PatientHistory.PatientHistory.phLogger.IsDebugEnabled) PatientHistory.PatientHistory.phLogger.Debug("Link GUI action started");
			string msg = string.Empty;
			if (LinkValidationHelper.IsStudyValidForLink(aFormContext, this.mContext, false, out msg))
			{
				// Both worklist keys are locked together, with -1 as the third argument, using the
				// Link lock type.
				LockResult lr = RISDataStore.getInstance().JoinLock(this.mContext.SiteWorklistKey, aFormContext.SiteWorklistKey, -1, LockRowsType.Link);
				if (lr.WasLockObtained || lr.LockedByPersonKey == UserContext.getInstance().userPersonKey)
				{
					// A GUILockManager is created only when the lock's most specific key differs
					// from the form's current LinkedID.
					if (lr.MostSpecificKey != aFormContext.LinkedID)
					{
						GUILockManager lm = new GUILockManager(mContext.SiteWorklistKey, aWLForm, lr.MostSpecificKey);
					}
					// Link validation has passed and the lock is held, so any failure here comes
					// from the link call itself. Its message is shown.
					if (!LinkValidationHelper.Link(aFormContext, this.mContext, out msg))
					{
						MessageBoxCS.Show(aWLForm, msg, "Link Failed", MessageBoxButtons.OK, false);
					}
				}
				else
				{
					MessageBoxCS.Show(aWLForm,"Cannot link because study is locked by another user");
				}
			}
			else
			{
				MessageBoxCS.Show(aWLForm, msg, "Link Failed", MessageBoxButtons.OK, true);
			}
            if (PatientHistory.PatientHistory.phLogger.IsDebugEnabled) PatientHistory.PatientHistory.phLogger.Debug("Link GUI action ended");
		}
	}

	internal class RemoveFromConference : WorklistRelatedShellActionBase
	{
		/// <summary>
		/// Read again from the active tab's controller on every Remove, so an earlier value is
		/// never reused.
		/// </summary>
		private decimal mConferenceKey = -1;
		public override void Initialize(Dictionary<string, string> aArgs)
		{

		}

		public override void DoAction()
		{
			WorklistTable wtContexts = new WorklistTable();
            // The extra column lets ImportRow keep EFFECTIVE_DATE, because ImportRow copies only
            // the columns the target table has by name.
            wtContexts.Tables[0].Columns.Add("EFFECTIVE_DATE", typeof(DateTime));
            foreach (RISContext ctx in RISShellView.getInstance().CurrentContexts)
            {
                if (ctx != null && ctx.WorklistRow != null)
                    wtContexts.SITE_WORKLIST.ImportRow(ctx.WorklistRow);
			}
			// Nothing is sent when none of the current contexts carry a worklist row.
			if (wtContexts.SITE_WORKLIST.Rows.Count > 0)
			{
				Remove(wtContexts);
			}
		}

		/// <summary>
		/// Entry point for callers that already built the table. It skips the empty-table check.
		/// </summary>
		public void DoAction(WorklistTable wtContexts)
		{
			Remove(wtContexts);
		}

		private void Remove(WorklistTable wtContexts)
		{
			try
			{
				RISShellView.getInstance().Cursor = Cursors.WaitCursor;

				RISForm tab = RISShellView.getInstance().getActiveTabPage();
				// The cast throws if the active tab is not a BaseWorkListForm; the finally block
				// still restores the cursor.
				UI.Main_Components.WorkList.BaseWorkListForm currentTab = (UI.Main_Components.WorkList.BaseWorkListForm)tab;
				// A controller type of "ScheduledConference" gives the scheduled-conference
				// controller. Any other type is cast to the plain conference controller to read
				// the key.
				if (currentTab.WorkListControl.Controller.myType() == "ScheduledConference")
				{
					this.mConferenceKey = ((Velneto.LandeTor.UI.Main_Components.WorkList.Controller.WorklistViewControllerForConferenceScheduled)currentTab.WorkListControl.Controller).ConferenceKey;
				}
				else
				{
					this.mConferenceKey = ((Velneto.LandeTor.UI.Main_Components.WorkList.Controller.WorklistViewControllerForConference)currentTab.WorkListControl.Controller).ConferenceKey;
				}
				RISDataStore.getInstance().RemoveStudiesFromConference(this.mConferenceKey, wtContexts);
				// The refresh event is raised after the removal so that open worklists reload
				// without the removed rows.
				GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
			}
			finally
			{
				RISShellView.getInstance().Cursor = Cursors.Default;
			}
		}
	}

	public class ShowContextMenuExtender : IShellAction
	{
		/// <summary>
		/// mExtenderName stays empty unless "ExtenderName" is supplied. An empty name resolves to
		/// no extender.
		/// </summary>
		public void Initialize(Dictionary<string, string> aArgs)
		{

			if (aArgs.ContainsKey("ExtenderName"))
				mExtenderName = aArgs["ExtenderName"];
		}

		/// <summary>
		/// The context and data arguments are ignored; every overload runs the same parameterless
		/// action.
		/// </summary>
		public void DoAction(List<RISContext> contexts)
		{
			DoAction();
		}

		public void DoAction(RISContext context)
		{
			DoAction();
		}

		public void DoAction(bool bDoGetData)
		{
			DoAction();
		}

		public void DoAction()
		{
			Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.IContextMenuExtender ext = getExtender(mExtenderName);
			// An unknown name gives null from getExtender, so nothing happens.
			if (ext != null)
			{
				ext.Initialize();
			}
		}

		string mExtenderName = string.Empty;

		public Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.IContextMenuExtender getExtender(string ExtenderName)
		{
			Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.IContextMenuExtender ext = null;
			// Only "SetDoubleClickActionMenuExtender" is recognized. Every other name returns
			// null.
			switch (ExtenderName)
			{
				case "SetDoubleClickActionMenuExtender":
					ext = new UI.Main_Components.RISShell.Nav_Bars___New.Control.SetDoubleClickActionMenuExtender();
					break;

			}

			return ext;
		}
	}


	internal class ShowDateWorklistControl : IShellAction
	{
		private string mArgs;
		private string mShellActionString;
        private string mShellActionParams;
		private Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.DateWorklistControlForm myDateWorklistForm;  

		public void Initialize(Dictionary<string, string> aArgs)
		{
			// "SubAction" must be present, because the indexer throws KeyNotFoundException when it
			// is missing. Its value must convert to a decimal GUI_ACTION key.
			mArgs = aArgs["SubAction"];

			GuiScreenDetail gui = new GuiScreenDetail();
			// The new instance is only used for its DataSetName; the cached lookup table takes its
			// place.
			gui = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(gui.DataSetName);
            // The SHELL_ACTION and ACTION_PARAMS of the GUI_ACTION row keyed by SubAction become
            // the action that runs when a date is picked.
            mShellActionString = gui.GUI_ACTION.FindByGUI_ACTION_KEY(Convert.ToDecimal(mArgs)).SHELL_ACTION;
            mShellActionParams = gui.GUI_ACTION.FindByGUI_ACTION_KEY(Convert.ToDecimal(mArgs)).ACTION_PARAMS;
		}

		public void DoAction(List<RISContext> contexts)
		{
			DoAction();
		}

		public void DoAction(RISContext context)
		{
			DoAction();
		}

		public void DoAction(bool bDoGetData)
		{
			DoAction();
		}

		public void DoAction()
		{
			// Each run creates a new calendar form with fresh event handlers.
			myDateWorklistForm = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.DateWorklistControlForm();
            myDateWorklistForm.ShowWeekNumbers = GUIConfiguration.getInstance().UseWeekNumbersInCalendars;

			myDateWorklistForm.Location = RISShellView.getInstance().NavigationExplorerBar.CalendarControlPoint;
			EventHelper.RegisterEvent(myDateWorklistForm, "OnDateSelected", new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor.DateWorklistControlForm.DateSelected(myDateWorklistControl_DateClickEvent));
			EventHelper.RegisterEvent(myDateWorklistForm, "Deactivate", new EventHandler(frm_LostFocus));

            // In right-to-left layouts the form is shifted left by its width so that its right
            // edge sits at the anchor. An anchor X of 300 with a width of 200 gives X = 100.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                System.Drawing.Point pt = RISShellView.getInstance().NavigationExplorerBar.CalendarControlPoint;
                pt.X = pt.X - myDateWorklistForm.Size.Width;
                myDateWorklistForm.Location = pt;
            }
            else
            {
                myDateWorklistForm.Location = RISShellView.getInstance().NavigationExplorerBar.CalendarControlPoint;
            }

			myDateWorklistForm.Size = new System.Drawing.Size(myDateWorklistForm.Size.Width, myDateWorklistForm.Size.Height);
			myDateWorklistForm.Show();
		}

		private void frm_LostFocus(object sender, EventArgs e)
		{
			// The close is queued with BeginInvoke, so it runs after the Deactivate event has
			// finished rather than inside it.
			myDateWorklistForm.BeginInvoke(new MethodInvoker(CloseMe));
		}
		private void myDateWorklistControl_DateClickEvent(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			// The invariant "d" format gives month/day/year with zero padding, whatever the user's
			// culture is.
			string filterValue = e.Start.ToString("d", System.Globalization.CultureInfo.InvariantCulture);
            
			// Builds the argument string that the factory parses: the configured action, its
			// stored parameters, and FilterColumnValue set to the picked date.
			string args = string.Format("Action ={0} ; {1} ; FilterColumnValue ={2}", mShellActionString, mShellActionParams, filterValue);

			IShellAction act = ShellActionFactory.getAction(args);
			act.DoAction();
			// Closing is queued after the action has run, as on focus loss.
			myDateWorklistForm.BeginInvoke(new MethodInvoker(CloseMe));

		}
		private void CloseMe()
		{
			if (myDateWorklistForm != null)
			{
				// Events are unregistered before Close, so closing the form does not trigger the
				// Deactivate handler and queue another close.
				EventHelper.UnRegisterAllEvents(myDateWorklistForm);
				myDateWorklistForm.Close();
			}
		}
	}

	public class ShowTransactionHistory : WorklistRelatedShellActionBase
	{
        bool mCalledFromRISActionButton = false;
		public override void Initialize(Dictionary<string, string> aArgs)
		{
            // True only when the argument is present with exactly the text "true". In that case
            // the row-selection check in DoAction is skipped.
            mCalledFromRISActionButton = aArgs.ContainsKey("ThisIsBeingCalledFromRISActionButtonInSideADataWindow") && aArgs["ThisIsBeingCalledFromRISActionButtonInSideADataWindow"] == "true";
		}

		public override void DoAction()
		{
            if (mCalledFromRISActionButton)
            { }
            else if (!IsValidRowSelected())
                return;

			// BaseWorkListForm is tested first and ContextAwareForm second. For any other tab no
			// dialog is shown.
			RISForm tab = RISShellView.getInstance().getActiveTabPage();
			if (tab is UI.Main_Components.WorkList.BaseWorkListForm)
			{
				UI.Main_Components.WorkList.BaseWorkListForm aWorkListForm = (UI.Main_Components.WorkList.BaseWorkListForm)tab;

				RISContext currCtx = aWorkListForm.CurrentContext;

				// The dialog is keyed by patient, order, SPS and PPS of the current context.
				TransactionHistory.TransactionHistory cDialog = new TransactionHistory.TransactionHistory(
					currCtx.PatientPK, currCtx.OrderID, currCtx.SPSID, currCtx.PPSKEY);

				ShowHistoryDialog(cDialog);
			}
			else if (tab is ContextAwareForm)
			{
				ContextAwareForm aWLForm = (ContextAwareForm)tab;
				RISContext aCtx = aWLForm.CurrentContext;
				TransactionHistory.TransactionHistory cDialog = new TransactionHistory.TransactionHistory(aCtx.PatientPK, aCtx.OrderID, aCtx.SPSID, aCtx.PPSKEY);


				ShowHistoryDialog(cDialog);
			}
		}
		private void ShowHistoryDialog(UI.Main_Components.TransactionHistory.TransactionHistory tmpDialog)
		{
			try
			{
				tmpDialog.ShowDialog();

			}
			catch (Exception myEx)
			{

				// ShowDialog throws this exact message when the form is disabled, which is
				// reported as missing permission. Any other error shows its own message.
				if (myEx.Message == @"Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
				{
					MessageBoxCS.Show("You do not have permissions to view this screen.");
				}
				else
				{
					MessageBox.Show(myEx.Message);
				}
			}
		}

	}
}
