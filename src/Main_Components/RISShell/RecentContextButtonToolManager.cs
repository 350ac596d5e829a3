#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientLog;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
	/// <summary>
	/// Keeps the recent-patient entries in the application menu. Entries sit from index
	/// cnFirstItemIndex onward, and mPatientMenuItems maps each patient ID to its ButtonTool. Both
	/// the menu area and the toolbar manager's Tools must stay in step.
	/// </summary>
	public class RecentContextButtonToolManager
	{
        /// <summary>
        /// Snapshot of one user's menu, cached while another user is active.
        /// </summary>
        private struct MenuState
        {
            // cached list of recent patients
            public Dictionary<string, ButtonTool> mPatientMenuItems;
            // order of recent patients
            public List<ButtonTool> mMenuItemOrder;

            public MenuState(Dictionary<string, ButtonTool> aPatientMenuItems, List<ButtonTool> aMenuItemOrder)
            {
                mPatientMenuItems = aPatientMenuItems;
                mMenuItemOrder = aMenuItemOrder;
            }
        }
        int mMaxItems;
        /// <summary>
        /// Index 0 of the menu area is not a patient entry, so new patients are always inserted at
        /// 1 and counts use Tools.Count - 1.
        /// </summary>
        private const int cnFirstItemIndex = 1;

        // the cache of states for other users in the session, keyed by user key
        private Dictionary<decimal, MenuState> mCachedUserMenuStates = new Dictionary<decimal,MenuState>();
				
		ApplicationMenuArea mApplicationMenuArea;
        ButtonTool mLastBoundItem;

        UltraToolbarsManager mutbManager;

        string mIDMask;

        public bool IsThereAnymPatientMenuItems()
        {
            bool isThereAnyMenuItems = false;
            // Reads the patient-ID map, not the menu tools; the two are kept in step by Remove.
            if (mPatientMenuItems.Count > 0)
            {
                isThereAnyMenuItems = true;
            }

            return isThereAnyMenuItems;
        }

		Dictionary<string, ButtonTool> mPatientMenuItems = new Dictionary<string, ButtonTool>();

		public RecentContextButtonToolManager(int aMaxItems)
		{
            mMaxItems = aMaxItems;
			RISForm.RISFormLoaded += new RISForm.RISFormEvent(RISForm_RISFormLoaded);
		}

		public void setMenuItemHome(ApplicationMenuArea aApplicationMenuArea, UltraToolbarsManager autbManager)
		{
			mApplicationMenuArea = aApplicationMenuArea;
			mutbManager = autbManager;
        }

        /// <summary>
        /// Cache the list of patients in the application menu
        /// </summary>
        public void cacheCurrentUserMenuItemState(decimal aUserKey)
        {
            MenuState menuState;
            // save a copy of the list of clickable items
            menuState.mPatientMenuItems = new Dictionary<string, ButtonTool>(mPatientMenuItems);
            
            // save an ordered list of all items
            List<ButtonTool> saveItems = new List<ButtonTool>();
            // Saves every patient tool, from cnFirstItemIndex to the end. This needs setMenuItemHome
            // first.
            for (int i = cnFirstItemIndex; i < mApplicationMenuArea.Tools.Count; i++)
            {
                saveItems.Add((ButtonTool)mApplicationMenuArea.Tools[i]);
            }
            menuState.mMenuItemOrder = saveItems;

            // cache in dictionary
            mCachedUserMenuStates.Add(aUserKey, menuState);
        }

        /// <summary>
        /// Initialize the patient menu with a list of patient from the cache.
        /// Replaces any patients in the menu.
        /// </summary>
        /// <param name="aUserKey">user key to identify the saved user state</param>
        /// <returns>true if the saved patient list was found, false otherwise</returns>
        public bool initUserMenuItemState(decimal aUserKey)
        {
            bool stateExists = false;
            
            // remove the items in the list and clear mPatientMenuItems as we will be saving this
            // in the cache
            for (int i = mApplicationMenuArea.Tools.Count - 1; i >= cnFirstItemIndex; i--)
            {
                Remove(i);
            }

            // add the items back
            if (mCachedUserMenuStates.ContainsKey(aUserKey))
            {
                stateExists = true;
                MenuState saveList = mCachedUserMenuStates[aUserKey];
                // Saved tools go back in their saved order, starting at cnFirstItemIndex.
                int itemIndex = cnFirstItemIndex;
                foreach (ButtonTool tempItem in saveList.mMenuItemOrder)
                {
                    mApplicationMenuArea.Tools.Insert(itemIndex, tempItem);
                    itemIndex++;
                }

                // set the list of clickable menu items
                mPatientMenuItems = saveList.mPatientMenuItems;

                // remove the saved state
                mCachedUserMenuStates.Remove(aUserKey);
            }
            else
            {
                // no state for user, just empty the collection
                mPatientMenuItems = new Dictionary<string, ButtonTool>();
            }

            return stateExists;
        }
 


		public int MaxRecentContextMenuItems
		{
			get
			{
				return mMaxItems;
			}
			set
			{
				mMaxItems = value;
				// Setting the maximum trims the menu right away, so lowering it drops the oldest
				// entries.
				shrinkMenuItemsIfNeeded(mMaxItems);
			}
		}

		// =========================================================================================
		// RISFormLoaded
		// =========================================================================================
		private void RISForm_RISFormLoaded(RISForm aForm, EventArgs e)
		{
			if (aForm is ContextAwareForm)
			{
				handleContextAwareForm((ContextAwareForm)aForm);
			}	
			else if (aForm is BaseWorkListForm)
			{
				handleBaseWorklistForm((BaseWorkListForm)aForm);
			}
			else if (aForm is PatientLogForm)
			{
				handlePatientLogForm((PatientLogForm)aForm);
			}
		}

		// =========================================================================================
		// Context Aware Form Loded event
		// =========================================================================================
		private void ContextAwareForm_DataChanged(object sender, EventArgs e)
		{
			ContextAwareForm tempForm = (ContextAwareForm)sender;
			if (tempForm.CurrentContext != null)
			{
				addContextHistoryItem(tempForm.CurrentContext);
			}
		}

		private void ContextAwareForm_DataCommitted(object sender, EventArgs e)
		{
			ContextAwareForm tempForm = (ContextAwareForm)sender;
			if (tempForm.CurrentContext != null)
			{
				addContextHistoryItem(tempForm.CurrentContext);
			}
		}

		private void RecentContextMenuItemManager_OnDataRetrieved(object sender, EventArgs e)
		{
			ContextAwareForm tempForm = (ContextAwareForm)sender;
			if (tempForm.CurrentContext != null)
			{
				addContextHistoryItem(tempForm.CurrentContext);
			}
		}

		private void handleContextAwareForm(ContextAwareForm aForm )
		{
			// Removing before adding keeps one subscription even when the same form loads more
			// than once. Delegates to the same instance method compare as equal.
			aForm.FormClosed -= new FormClosedEventHandler(RecentContextMenuItemManager_FormClosed);
			aForm.FormClosed += new FormClosedEventHandler(RecentContextMenuItemManager_FormClosed);

			// If one is set...
			RISContext tempContext = aForm.CurrentContext;
			List<RISContext> tempContexts = aForm.CurrentContexts;

			// With no patient ID yet, the entry is added later on DataCommitted, when an ID is
			// expected to exist.
			if (tempContext.PatientID == null || tempContext.PatientID.Length == 0)
			{
                // Sometimes (as in the case of CSR for new visit) when we open a form, we won't have any info.
				// So subliminally listen to DataCommitted (even though it means it's already behind us) so that
				// we can add an item to our Menu - knowing that there will at _least_ be a PatientID.
				aForm.DataCommitted -= new EventHandler(ContextAwareForm_DataCommitted);
				aForm.DataCommitted += new EventHandler(ContextAwareForm_DataCommitted);
			}
			else
			{
				addContextHistoryItem(aForm.CurrentContext);
			}
 
			// OnDataRetrieved is added without removing it first, so a form that loads again gets
			// a second subscription. That second handler only re-adds the same patient at the top.
			aForm.OnDataRetrieved += new EventHandler(RecentContextMenuItemManager_OnDataRetrieved);

			// .. and a site worklist key is provided...
			if (tempContext.SiteWorklistKey < 0)
			{
                /* DR-Default site is not updating when patient form gets focus
				 */				
				RISShellView.getInstance().CurrentContext = null;
			}

			else
			{
               // Default site worklist should not have sync context
               // DR-Default site is not updating when patient form gets focus

                if (aForm.IsMultiContexts)
                {
                    RISShellView.getInstance().CurrentContexts = tempContexts;
                }
                else
                {
                    RISShellView.getInstance().CurrentContext = tempContext;
                }
               
			}
		}


		private void RecentContextMenuItemManager_FormClosed(object sender, FormClosedEventArgs e)
		{
			ContextAwareForm tempForm = (ContextAwareForm)sender;
			tempForm.DataCommitted -= new EventHandler(ContextAwareForm_DataCommitted);
			tempForm.FormClosed -= new FormClosedEventHandler(RecentContextMenuItemManager_FormClosed);
			tempForm.OnDataRetrieved -= new EventHandler(RecentContextMenuItemManager_OnDataRetrieved);
		}

        private void handleBaseWorklistForm(BaseWorkListForm aForm)
        {
            BaseWorkListControl baseControl = aForm.WorkListControl;
            if (baseControl != null)
            {
                IWorkListViewController controller = baseControl.Controller;
                // Only the site worklist whose controller reports "Patient WL" adds the shell's
                // current context as a recent patient.
                if (controller != null && controller is WorklistViewControllerForSiteWorklist && controller.ToString()=="Patient WL" && RISShellView.getInstance().CurrentContext != null)
                {
                    addContextHistoryItem(RISShellView.getInstance().CurrentContext);
                }
                if (baseControl.UltraGridObject.Selected.Rows.Count == 0)
                {
                    RISShellView.getInstance().CurrentContext = null;
                }
                else
                {
                    RISShellView.getInstance().CurrentContext = baseControl.CurrentContext;
                }
            }
        }

		private void handlePatientLogForm(PatientLogForm aForm)
		{
			if (RISShellView.getInstance().CurrentContext == null)
			{
				return;
			}
			addContextHistoryItem(RISShellView.getInstance().CurrentContext);		
		}
 

		// =========================================================================================
		// Recent Menu Itmes
		// =========================================================================================
		private void OnRecentContextMenuItemClicked(object sender, System.EventArgs e)
		{
            // The applicationmenu displays buttontool, but this function is also used
            //  from a toolstrip menu in the upper right corner of the RISShell
            if (sender is ButtonTool)
            {
                // Clicks on ButtonTool entries are handled by the launcher hooked to the same
                // ToolClick event, so nothing is done here.
                return;
            }
            else if (sender is ToolStripMenuItem)
            {
                handleContextMenuItemClicked((ToolStripMenuItem)sender);
            }
            else
            {
                throw new ArgumentException("sender is not a ToolStripMenuItem");
            }
			 
		}


		private void handleContextMenuItemClicked(ToolStripMenuItem aClickedMenuItem)
		{
		}

		/// <summary>
		/// Add a context Item
		/// </summary>
		/// <param name="aContextItem"></param>
		public void addContextHistoryItem(RISContext aContextItem)
		{
			// Only the name and patient ID are copied, so the stored entry does not keep the
			// form's live context.
			RISContext tempContext = CreateShallowCopyOfContext(aContextItem);

			string IDString = tempContext.PatientID;

			// Will happen on the Site Work List.
			if (IDString == null || IDString.Length == 0)
			{
				return;
			}


			int count = mApplicationMenuArea.Tools.Count-1;
			ButtonTool tempMenuItem = null;

			// A patient already listed is removed and added again at the top, which keeps IDs
			// unique and orders the menu by most recent use. Otherwise the last entry goes once
			// the list would exceed the maximum; for example, with max 5 and 5 entries
			// (Tools.Count 6), index 5 is removed.
			if (mPatientMenuItems.ContainsKey(IDString))
			{
				tempMenuItem = mPatientMenuItems[IDString];

				Remove(tempMenuItem); 
			}
			else
			{
				if (count + 1 > mMaxItems)
				{
					// Remove last visited `PatientMenuItem
					Remove(count); 
				}
			}

			tempMenuItem = new ButtonTool(IDString);
			tempMenuItem.ToolClick += new ToolClickEventHandler(OnRecentContextMenuItemClicked);

			// Create a "handler" for each item....
			PatientModeLauncher launcher = new PatientModeLauncher(tempContext);
			tempMenuItem.ToolClick += new ToolClickEventHandler(launcher.OnContextHistoryItemSelected);

            // The tool is registered in the manager before InsertTool, which adds it to the menu
            // area by key.
            mutbManager.Tools.Add(tempMenuItem);
            mApplicationMenuArea.Tools.InsertTool(cnFirstItemIndex, IDString);

			//Reset Menu item caption (ie. text display of medical records number)
			tempMenuItem.SharedProps.Caption = getMenuItemText(tempContext);

			 Infragistics.Win.Appearance tabAppearance = new Infragistics.Win.Appearance();
            tabAppearance.Image = global::Velneto.LandeTor.UI.Properties.Resources.ClickToOpenPatientHistory_final;
			tempMenuItem.SharedProps.DisplayStyle = ToolDisplayStyle.ImageAndText;
			tempMenuItem.SharedProps.AppearancesLarge.Appearance = tabAppearance;				

			tempMenuItem.Tag = launcher;
			// So that we can execute code against the right button.
			mApplicationMenuArea.Tools[IDString].Tag = launcher;

			mLastBoundItem = tempMenuItem;
			mPatientMenuItems[IDString] = tempMenuItem;

            // Always make sure we're in agreement with the XML user config
            MaxRecentContextMenuItems = UserPreferenceContainer.getInstance().MaxRecentPatientMenuItems;
			}

		
		private static RISContext CreateShallowCopyOfContext(RISContext aContextItem)
		{
			RISContext tempContext = new RISContext();

			tempContext.PatientFullName = aContextItem.PatientFullName;
            // The primary ID, taken from rows marked 'Y' in the patient ID list, is preferred over
            // the context's own PatientID, so one patient maps to one menu key.
            string whereClausePrimary = DSDetails.PatientDetail.PATIENT_ID_LIST.PRIMARYColumn.ColumnName + " = 'Y'";
            if (aContextItem.DSC != null && aContextItem.DSC.patientDetail != null && aContextItem.DSC.patientDetail.PATIENT_ID_LIST != null &&
                aContextItem.DSC.patientDetail.PATIENT_ID_LIST.Rows.Count > 0 && aContextItem.DSC.patientDetail.PATIENT_ID_LIST.Select(whereClausePrimary).Length > 0)
			{
                tempContext.PatientID = (aContextItem.DSC.patientDetail.PATIENT_ID_LIST.Select(whereClausePrimary)[0] as PatientDetail.PATIENT_ID_LISTRow).PATIENT_ID;
			}
			else
			{
				tempContext.PatientID = aContextItem.PatientID;
			}

			return tempContext;
		}

		private string getMenuItemText(RISContext aContext)
		{
			
			// The ID is upper-cased before the configured ID mask is applied, then followed by the
			// full name.
			return MaskTextHelper.ApplyMask(GUIConfiguration.getInstance().IDMaskFormat, aContext.PatientID.ToUpper()) + " " + aContext.PatientFullName;
		}

        private void Remove(ButtonTool tsi)
        {
            int removeAt = mApplicationMenuArea.Tools.IndexOf(tsi);
            Remove(removeAt);
            mutbManager.Tools.Remove(tsi);
            }

		private void Remove(int index)
		{
            // A negative index, such as IndexOf on a tool that is not present, is ignored.
            if (index < 0) 
            {
                // OVCF-66 - Remove context menu item crashes
                return;
            }
			if (mApplicationMenuArea.Tools.Count > index)
			{
                ButtonTool btn = mApplicationMenuArea.Tools[index] as ButtonTool;
                if (btn != null)
                {
				    btn.ToolClick -= new ToolClickEventHandler(OnRecentContextMenuItemClicked);

					// OVCF-66 Crash
					PatientModeLauncher launcher = btn.Tag as PatientModeLauncher;
					// The map entry is keyed by the tool key, which is the patient ID used when the
					// entry was added.
					if (mPatientMenuItems.ContainsKey(btn.Key))
					{
						mPatientMenuItems.Remove(btn.Key);
					}

					// Which also means we need to clean up our handler as well.
					PatientModeLauncher l = btn.Tag as PatientModeLauncher;
					if (l != null)
					{
						btn.ToolClick -= new ToolClickEventHandler(l.OnContextHistoryItemSelected);       
					}
					mApplicationMenuArea.Tools.RemoveAt(index);

                    // OVCF-66 - should also remove from main menu (so that returned key for context menu item
                    // doesn't correspond to previous contstituent)
                    int mmi = mutbManager.Tools.IndexOf(btn.Key);
                    // Removing the tool from the manager as well frees its key, so a later entry
                    // for the same patient ID can be registered again.
                    mutbManager.Tools.RemoveAt(mmi);
                }
            }

		}

		private void shrinkMenuItemsIfNeeded(int aMaxItems)
		{
			int itemsCount = mApplicationMenuArea.Tools.Count-1;
			
			// We need to drop off the menu items that we no longer allow. Since the ToolStripMenuItem doesn't
			// hook into events for persetered items, we have to manually clean up the 
			if (itemsCount > aMaxItems)
			{
				// Walks from the bottom, so removing an entry does not shift the indexes still to
				// visit. Everything above index aMaxItems is dropped.
				for (int i = itemsCount; i >= aMaxItems+1; i--)
				{
					foreach (KeyValuePair<string, ButtonTool> kVP in mPatientMenuItems)
					{
						if(kVP.Value ==(ButtonTool) mApplicationMenuArea.Tools[i])
						{
							mPatientMenuItems.Remove(kVP.Key);
							break;
						}
					}
					Remove(i);
				}
			}
		}

        // OVC-66 Recent Patient Context Menu crash
        // Patient ID of an existing menu item changed in question dialog. To prevent crash coz of
        // inconsistent id, the existing menu items is removed instead of changing links
        internal void PatientIdChange(decimal personKey, string prevID, string newId)
        {
            RISContext aContext = new RISContext();
            aContext.DSC = RISDataStore.getInstance().getPatientDetails(personKey);
            aContext.PatientPK = personKey;
            aContext.PatientID = newId;
            
            if (mPatientMenuItems.ContainsKey(prevID))
            {
                ButtonTool replaced = mPatientMenuItems[prevID];

                // !!! Clumsy History Item !!!
                // If the tool was clicked OR a launcher is tied to it....
                PatientModeLauncher mode = replaced.Tag as PatientModeLauncher;
                if (mode != null)
                {
                    // The launcher is updated before Remove; Remove keys the map and the manager
                    // tools by the tool key.
                    mode.mContext.PatientID = newId;
                    mode.mContext.DSC = aContext.DSC;
                }
               Remove(mPatientMenuItems[prevID]);     
            }
            
            addContextHistoryItem(aContext);
        }

 

	}
}
