using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions.QA
{
	/// <summary>
	/// This class handles the removal of selected studies from a QA worklist
	/// </summary>
    public class RemoveFromQAWorklist : WorklistRelatedShellActionBase, IShellAction
    {
		/// <summary>
		/// Set from the QA controller on each removal; -1 until the first removal.
		/// </summary>
		decimal m_decQAWorklistKey = -1;
		
		/// <summary>
		/// Initializes the action (at this point there's nothing to initialize)
		/// </summary>
		/// <param name="aArgs">Argument dictionary</param>
		public override void Initialize(Dictionary<string, string> aArgs)
		{
		}

		/// <summary>
		/// Handles the removal of studies from the QA Worklist
		/// </summary>
		public override void DoAction()
        {
			// create a new table to hold the selected worklist rows
			WorklistTable wtContexts = new WorklistTable();

			// prepare the table of contexts
			foreach (RISContext objContext in RISShellView.getInstance().CurrentContexts)
			{
				// Null contexts and contexts without a worklist row are skipped, so the count
				// below covers only importable rows.
				if (objContext != null)
				{
					if (objContext.WorklistRow != null)
					{
						wtContexts.SITE_WORKLIST.ImportRow(objContext.WorklistRow);
					}
				}
			}

			if (wtContexts.SITE_WORKLIST.Rows.Count > 0)
			{
				// The "\\n" is an escaped backslash, so the message shows a literal "\n" rather
				// than a line break.
				DialogResult resResult = MessageBoxCS.Show("You are about to remove one or more studies from the worklist. Audit processes in statuses prior to 'Reviewed' will be deleted.\\n\\nAre you sure you want to continue?", "Remove from QA Worklist", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (resResult == DialogResult.Yes)
				{
					Remove(wtContexts);
				}
			}
			else
			{
				MessageBoxCS.Show("Please select at least one valid row.", "Remove from QA Worklist", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
			}
        }

		/// <summary>
		/// Removes the given rows directly, without the confirmation prompt.
		/// </summary>
		public void DoAction(WorklistTable wtContexts)
        {
			Remove(wtContexts);
		}

		private void Remove(WorklistTable wtContexts)
		{
			RISForm currentForm = RISShellView.getInstance().getActiveTabPage();
			// Direct cast, so this throws InvalidCastException when the active tab is not a
			// worklist form; it runs before the try, so the loading screen and cursor are
			// untouched.
			BaseWorkListForm wlForm = (BaseWorkListForm) currentForm;

			// set the loading tag
			wlForm.Tag = "NoBW";
			
			// The finally block restores the loading screen, Tag and cursor even if the data store
			// call throws.
			try
			{
				// start loading screen
				GuiHelper.HideWithLoadingScreen(wlForm);

				// lock the main form
				RISShellView.getInstance().Cursor = Cursors.WaitCursor;

				// Check if the current worklist is a QA worklist
				if (wlForm.WorkListControl.Controller.myType() == "QAWorklist")
				{
					// cast the controller to get the QA worklist key
					m_decQAWorklistKey = ((WorklistViewControllerForQA)wlForm.WorkListControl.Controller).QAWorklistKey;

					// call the specialized method								
					int iRemoved = RISDataStore.getInstance().removeFromQAWorklist(m_decQAWorklistKey, wtContexts);

					// fire the event to refresh the worklist
					GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");

					// display a message if not all studies were removed
					if (iRemoved < wtContexts.SITE_WORKLIST.Rows.Count)
					{
						// Rows whose status blocks removal are left in place; for example, 3
						// selected and 2 removed gives "2 out of 3 studies were removed."
						string sMessageToDisplay = GUIIntercept.ApplyTranslation("The status of some of the studies does not allow removing them. {0} out of {1} studies were removed.");
						MessageBoxCS.Show(String.Format(sMessageToDisplay, iRemoved, wtContexts.SITE_WORKLIST.Rows.Count), "Not all studies removed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, false);
					}
				}
				else
				{
					MessageBoxCS.Show("The current worklist is not a Quality Assurance worklist", "Remove From QA Worklist", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
				}
			}
			finally
			{
				// release loading screen
				GuiHelper.RemoveLoadingScreen(wlForm);
			
				// reset the Tag on the worklist as the very last step becuase otherwise
				// it might be changed while things are still processing
				wlForm.Tag = null;

				// release the main form
				RISShellView.getInstance().Cursor = Cursors.Default;
			}
		}
    }
}
