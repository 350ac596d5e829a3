/*
 * Runs the Previous button on a worklist-driven form by stepping the worklist cursor backwards
 * until it finds an earlier item the user may open. The constructor attaches hold and enable
 * helpers and records the action that was running before this one. PreviousEnabled drives the
 * button state. On its first successful call it also subscribes once to the worklist's retrieve
 * events and to the worklist form's closing, so the button is disabled during a refresh and
 * re-evaluated afterwards. The action handler skips items that conflict or fail validation,
 * locking or status checks, loads the first one that passes, or reports that none is left.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.Configuration;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
  internal class PreviousHelper : CancelActionHelper
  {
    /// <summary>
    /// Shared logger, used when the configured protocol-together action key has no GUI_ACTION row.
    /// </summary>
    public static readonly ILog prevHelperLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.PrevHelper");
    private bool mRequireLock = false;
    /// <summary>
    /// Stays -1 until the constructor copies NavItemLauncher's last action; every candidate item in
    /// the action loop is tested against this captured key rather than against any later action.
    /// </summary>
    private decimal mInitialRISActionCalled = decimal.MinusOne;
    private bool mSubscribedToWorkListRetrieved = false; // should ensure we are only subscribing once

    public PreviousHelper(Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton aButton, bool aPromptForSave, bool aDisableOnRowLock, bool aRequireLock, bool aPromptForHold, bool aPlaceHoldByDefault)
      : base(aButton, aPromptForSave)
    {
      this.mRequireLock = aRequireLock;
      // Both helpers are created only for their effect on the button; CheckEnabler receives
      // PreviousEnabled as the predicate for the button's enabled state.
      new HoldHelper(aButton, aPromptForHold, aPlaceHoldByDefault);
      new Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers.CheckEnabler(aButton, PreviousEnabled, aDisableOnRowLock);

      // get action called before we started this action
      // used to correctly handle ecomp/registration flows
      this.mInitialRISActionCalled = NavItemLauncher.Instance.LastRISActionCalled;
    }

    protected override void Button_OnParentFound(object sender, EventArgs e)
    {
      base.Button_OnParentFound(sender, e);
      // Action and disposal handlers are attached only after the base parent-found handler has
      // run.
      EventHelper.RegisterEvent((object) this.mControl, "OnAction", (Delegate) new EventHandler(this.mButton_OnAction));
      EventHelper.RegisterEvent((object) this.mControl, "Disposed", (Delegate) new EventHandler(this.aControl_Disposed));
    }

    public bool PreviousEnabled()
    {
      bool blnResult = false;
      // Returns false until the form, its worklist form and the worklist control all exist, so the
      // button stays disabled before the worklist is wired up.
      if (this.mForm != null && this.mForm.WorklistForm != null && this.mForm.WorklistForm.WorkListControl != null)
      {
        blnResult = this.mForm.WorklistForm.WorkListControl.isPreviousAvailable();

        // The first call that finds a worklist control subscribes to its retrieve events and to
        // the worklist form's closing, so later refreshes keep the button state current.
        if (!this.mSubscribedToWorkListRetrieved)
        {
          EventHelper.RegisterEvent((object) this.mForm.WorklistForm.WorkListControl, "OnRetrieveFinished", (Delegate) new EventHandler(this.WorkListControl_OnRetrieveFinished));
          EventHelper.RegisterEvent((object) this.mForm.WorklistForm.WorkListControl, "OnRetrieveStarted", (Delegate) new EventHandler(this.WorkListControl_OnRetrieveStarted));
          EventHelper.RegisterEvent((object) this.mForm.WorklistForm, "FormClosing", (Delegate) new FormClosingEventHandler(this.WorklistForm_FormClosing));
          this.mSubscribedToWorkListRetrieved = true;
        }
      }
      return blnResult;
    }

    private void WorkListControl_OnRetrieveStarted(object sender, EventArgs e)
    {
      if (this.mControl != null)
      {
        // Handlers may be raised off the UI thread; the call is then posted back with BeginInvoke
        // using the same arguments and re-enters here on the UI thread.
        if (!this.mControl.InvokeRequired)
        {
          // Previous stays disabled while the worklist is being re-retrieved.
          this.mControl.Enabled = false;
        }
        else
        {
          this.mControl.BeginInvoke((Delegate) new PreviousHelper.EventHandlerDelegate(this.WorkListControl_OnRetrieveStarted), new object[2]
          {
            sender,
            (object) e
          });
        }
      }
    }

    // EncompCore2Scope#1250 - Subscribe 'FormClosing' once data refresh is complete.
    private void WorklistForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Invoke cleanup on closing.
      WorkListControl_OnRetrieveFinished(sender, (EventArgs)e);
    }

    private void WorkListControl_OnRetrieveFinished(object sender, EventArgs e)
    {
      // When reached from WorklistForm_FormClosing the sender is the form, so the cast yields null
      // and the disposal check is skipped.
      BaseWorkListControl baseWorkListControl = sender as BaseWorkListControl;
      if (baseWorkListControl != null && (baseWorkListControl.IsDisposed || baseWorkListControl.Disposing))
        return;

      if (this.mControl != null)
      {
        if (!this.mControl.InvokeRequired)
        {
          // Re-evaluates the button from isPreviousAvailable on the refreshed list.
          this.mControl.Enabled = this.PreviousEnabled();
        }
        else
        {
          this.mControl.BeginInvoke((Delegate) new PreviousHelper.EventHandlerDelegate(this.WorkListControl_OnRetrieveFinished), new object[2]
          {
            sender,
            (object) e
          });
        }
      }
    }

    protected override void mButton_OnAction(object sender, EventArgs e)
    {
      bool blnPreviousItemActionStatusPreservationConflict = false;
      bool rowExists = false;
      bool blnLockObtained = false;
      bool blnValidated = true;

      // The loading screen is removed in the finally block on every exit, including the early
      // returns and exceptions.
      GuiHelper.HideWithLoadingScreen((Control)this.mControl.ParentContextForm);
      try
      {
        this.mForm.CloseData();
        // Each movePrevious steps the cursor back one item; the loop ends when it returns false,
        // meaning no earlier item remains.
        while (this.mForm.WorklistForm.WorkListControl.movePrevious())
        {
          // If tabExists returns a form for this form's RIS name, the candidate is treated as
          // conflicting and skipped.
          RISForm heldForm = RISShellView.getInstance().tabExists(this.mControl.ParentContextForm.RISName);
          blnPreviousItemActionStatusPreservationConflict = (heldForm != null);
          decimal previousItemStatusKey = this.mForm.WorklistForm.WorkListControl.CurrentContext.StatusKey;
          decimal previousItemProcStatusKey = this.mForm.WorklistForm.WorkListControl.CurrentContext.RequestedProcID;
          decimal previousItemSpsKey = this.mForm.WorklistForm.WorkListControl.CurrentContext.SPSID;
          // Actions permitted for the candidate's status, procedure and SPS keys, checked against
          // the action captured at construction.
          List<decimal> retList = GUIStatusTransitionManager.Instance.GetAllowedActions(previousItemStatusKey, previousItemProcStatusKey, previousItemSpsKey);
          bool currentActionStatusPreservationConflict =
            GUIStatusTransitionManager.Instance.IsStatusDependant(this.mInitialRISActionCalled);

          //### Goto previous item if one of these conditions is true:                                     ###//
          //### 1) We are switching from a form supporting an action, to one that does not(held form cond) ###//
          //### 2) Previous action/status is incompatible with current action's mandated status/proc status ###//

          // .Contains() compares by value type if a value type, else reference; decimal is a value type, btw.
          if (blnPreviousItemActionStatusPreservationConflict ||
            (!retList.Contains(this.mInitialRISActionCalled) && currentActionStatusPreservationConflict))
            continue;

          // EncompCore2Scope#3020 - Validate Reporting system if applicable.
          if (((SystemConfiguration) GUIConfiguration.getInstance()).UseExternalReporting == "P")
          {
            // Reporting validation runs only when UseExternalReporting is "P"; otherwise
            // blnValidated keeps its value.
            blnValidated = validateReportingSystem(this.mControl.ParentContextForm, this.mControl.ParentContextForm.WorklistForm.WorkListControl.CurrentContext);
          }

          if (blnValidated)
          {
            // Editable forms that require a lock must lock the worklist row for the item's status;
            // view-only forms, or forms that do not require a lock, only confirm on the server
            // that the item is still in that status.
            if (!this.mForm.ViewOnly && this.mRequireLock)
            {
              LockResult result = this.mForm.mGuiLockManager.LockWLData(this.mForm.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey, previousItemStatusKey);
              blnLockObtained = result.WasLockObtained;
            }
            else
            {
              //##Check that the status hasn't changed##//
              rowExists = ((ServiceWse)RISDataStore.getInstance()).confirmWLItemInStatus(
                this.mForm.WorklistForm.WorkListControl.CurrentContext.SiteWorklistKey, previousItemStatusKey);
            }
          }

          // Moves on to the next earlier item unless validation passed and either the lock was
          // obtained or the status was confirmed.
          if (!blnValidated || (blnPreviousItemActionStatusPreservationConflict || !(rowExists || blnLockObtained)))
            continue;

          // From here on the candidate is accepted, and the handler returns after loading it.
          this.mForm.ClearDWControls();

          List<RISContext> contextList = new List<RISContext>();
          contextList.Add(this.mForm.WorklistForm.WorkListControl.CurrentContext);
          // Protocol-together forms are closed and relaunched through a configured shell action
          // instead of just swapping their context.
          if (this.mForm is ContextAwareProtocolTogether)
          {
            this.mForm.IgnoreDataLockOnFormClose = true; // for a protocol together, release all locks on close, here we pass the responsibility to the next form
            this.mForm.Close();

            RISShellView.getInstance().CurrentContexts = contextList;

            decimal actionKey = decimal.MinusOne;

            // SemiViewOnly selects the read-only mode action key; otherwise the normal
            // protocol-together action key is used.
            if (((ContextAwareProtocolTogether) mForm).SemiViewOnly)
              actionKey = (decimal) ((SystemConfiguration) GUIConfiguration.getInstance()).ProtocolingTogetherReadOnlyModeKey;
            else
              actionKey = (decimal) ((SystemConfiguration) GUIConfiguration.getInstance()).ProtocolingTogetherActionKey;


            GuiScreenDetail tempDs = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(typeof(GuiScreenDetail).Name);
            GuiScreenDetail.GUI_ACTIONRow row = tempDs.GUI_ACTION.FindByGUI_ACTION_KEY(actionKey);

            // A missing GUI_ACTION row stops navigation with a log entry and a message, after the
            // form has already been closed.
            if (row == null)
            {
              if (prevHelperLogger.IsErrorEnabled)
                prevHelperLogger.Error(string.Format("Trying to move previous on ProtocolTogether form. The given protocolTogetheActionKey = {0} doesn't exist in the GUI_ACTION table.", actionKey));
              MessageBoxCS.Show("There is a problem with the Previous button configuration. Please contact your system administrator.");
              return;
            }

            // Recorded before launching, so helpers on the next form capture this as the action
            // called before them.
            NavItemLauncher.Instance.LastRISActionCalled = actionKey;

            string actionStr = string.Empty;
            actionStr = string.Format
              (
                "Action={0};{1};",
                row.SHELL_ACTION,
                row.IsACTION_PARAMSNull() ? null : row.ACTION_PARAMS,
                row.IsACTION_PARAMS_OVERRIDENull() ? null : row.ACTION_PARAMS_OVERRIDE,
                row.SYSTEM
              );
            // The action string starts from the row's SHELL_ACTION and ACTION_PARAMS, and the
            // shell action factory launches the form for the new context.
            RISShell.ShellActions.ShellActionFactory.getAction(actionStr).DoAction();
          }
          else
          {
            // Other forms stay open and load the accepted item through the one-element context
            // list.
            this.mForm.CurrentContexts = contextList;
          }
          return;
        }

        // Reached only when movePrevious ran out without accepting an item; after the action
        // completes, the PostAction handler informs the user and closes the form.
        EventHelper.RegisterEvent((object) this.mControl, "PostAction", new EventHandler(PreviousHelper_PostAction));
        return;
      }
      finally
      {
        GuiHelper.RemoveLoadingScreen((Control)this.mControl.ParentContextForm);
      }
    }
    // EncompCore2Scope#3020 - Reporting system needs to be valid after going to the previous item too.
    private static bool validateReportingSystem(ContextAwareForm aCAF, RISContext context)
    {
      // If the current worklist is enriched with the 'AVAILABLE_FOR_REP_SYSTEM' column
      // proceed with validation.
      if (context.WorklistRow.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM"))
      {
        // Is Side by Side reporting available for the logged in user?
        // If 'yes' Use the helper class functionality.
        if (ReportingModeHelper.IsSideBySideReportingAvailableForUser())
        {
          // When side-by-side reporting is available to the user, the helper decides validity for
          // this form and item.
          return RisPacsSideBySideHelper.GetInstance().IsReortingSystemValid(aCAF.Name, context, false, "PreviousHelper");
        }
        // If that is not the case:
        // Verify that the current form is External Reporting form and keep the previous item only
        // if the current item value 'AVAILABLE_FOR_REP_SYSTEM' is not 'R'
        else if (aCAF is ContextAwareExternalReportingForm)
        {
          // External reporting forms reject items whose AVAILABLE_FOR_REP_SYSTEM value is "R".
          return context.WorklistRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "R";
        }
        // Verify that the current form is not External Reporting form or does not have an active
        // Side by Side reporting and keep the previous item(goto the previous one) only
        // if the current item value 'AVAILABLE_FOR_REP_SYSTEM' is not 'V'
        else if (aCAF is ContextAwareDiagnose || aCAF is ContextAwareCreateEditReport ||
                 aCAF is ContextAwarePresentation)
        {
          // Diagnose, create/edit report and presentation forms reject items whose value is "V".
          return context.WorklistRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "V";
        }
      }

      // Worklists without the column, and forms of any other type, accept the item.
      return true;
    }

    private void PreviousHelper_PostAction(object sender, EventArgs e)
    {
      // Unregisters itself first, so the message and close happen once per exhausted search.
      EventHelper.UnRegisterEvent((object) this.mControl, "PostAction", new EventHandler(PreviousHelper_PostAction));
      MessageBoxCS.Show("There are no previous items on the worklist available to you at this time");
      this.mControl.ParentContextForm.Close();
    }

    private void aControl_Disposed(object sender, EventArgs e)
    {
      ActionButton actionButton = (ActionButton) sender;
      // Unsubscribes only what PreviousEnabled subscribed, and clears the flag so a later
      // PreviousEnabled call subscribes again.
      if (this.mSubscribedToWorkListRetrieved && this.mForm != null && this.mForm.WorklistForm != null)
      {
        if (this.mForm.WorklistForm.WorkListControl != null)
        {
          EventHelper.UnRegisterEvent((object) this.mForm.WorklistForm.WorkListControl, "OnRetrieveFinished", (Delegate) new EventHandler(this.WorkListControl_OnRetrieveFinished));
          EventHelper.UnRegisterEvent((object) this.mForm.WorklistForm.WorkListControl, "OnRetrieveStarted", (Delegate) new EventHandler(this.WorkListControl_OnRetrieveStarted));
        }
        EventHelper.UnRegisterEvent((object) this.mForm.WorklistForm, "FormClosing", (Delegate) new FormClosingEventHandler(this.WorklistForm_FormClosing));
        this.mSubscribedToWorkListRetrieved = false;
      }
    }

    /// <summary>
    /// Matches the signature of both retrieve handlers so they can be marshalled through
    /// BeginInvoke.
    /// </summary>
    private delegate void EventHandlerDelegate(object sender, EventArgs e);
  }
}
