/*
 * Keeps an action button's enabled state in step with whether the worklist has another item, and
 * after the button's action moves the form to the next item that the worklist selects. Once the
 * button finds its parent, the action's PostAction step closes the form's data and waits for one
 * worklist selection change to copy the new context into the form. A CheckEnabler polls
 * NextEnabled, which also subscribes once to the worklist's retrieve events and the worklist
 * form's closing. Those handlers disable the button while items are being fetched and re-evaluate
 * it afterwards. Disposal removes those subscriptions.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// Button helper which continues on the worklist after the button action.
    /// </summary>
    class ContinueOnWorklist : WorkItems.ButtonHelpers.ButtonHelper
    {

        /// <summary>
        /// Set once NextEnabled has subscribed to the retrieve and closing events, so repeated
        /// polls add no duplicate handlers and disposal knows whether there is anything to remove.
        /// </summary>
        private bool mSubscribedToWorkListRetrieved = false;

        /// <summary>
        /// Instantiates a new ContinueOnWorklist helper
        /// </summary>
        public ContinueOnWorklist(WorkItems.ActionButton aButton) : base(aButton) 
        {
            // Disposal is the only place the subscriptions made lazily in NextEnabled are
            // released.
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
        }

        private void aControl_Disposed(object sender, System.EventArgs e)
        {
            ActionButton lButton = (ActionButton)sender;
            // Nothing was subscribed unless the flag is set; the null checks cover a form or
            // worklist that is already gone.
            if (mSubscribedToWorkListRetrieved && mForm != null && mForm.WorklistForm != null)
            {
                if (mForm.WorklistForm.WorkListControl != null)
                {
                    EventHelper.UnRegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveFinished", new EventHandler(WorkListControl_OnRetrieveFinished));
                    EventHelper.UnRegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveStarted", new EventHandler(WorkListControl_OnRetrieveStarted));
                }
                EventHelper.UnRegisterEvent(mForm.WorklistForm, "FormClosing", new FormClosingEventHandler(WorklistForm_FormClosing));
                // Resetting the flag lets a later NextEnabled call subscribe again.
                mSubscribedToWorkListRetrieved = false;
            }
        }


        protected override void Button_OnParentFound(object sender, System.EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            // The PostAction handler and the CheckEnabler need mControl and mForm, which the base
            // sets up only once the parent is found.
            EventHelper.RegisterEvent((Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton)mControl, "PostAction", new EventHandler(NextHelper_PostAction));
            new CheckEnabler((Velneto.LandeTor.UI.Main_Components.WorkItems.ActionButton)mControl, new CheckEnabler.CheckFunction(NextEnabled));
        }

        /// <summary>
        /// Method which continues the worklist
        /// </summary>
        private void NextHelper_PostAction(object sender, System.EventArgs e)
        {
            // The data is closed before listening for the selection change, so the form is not
            // left holding the previous item when the next context arrives.
            mForm.CloseData();

            // This subscription is one-shot; the handler removes itself after the first selection
            // change.
            EventHelper.RegisterEvent(mForm.WorklistForm.WorkListControl, "SelectedChanged", new EventHandler(WorkListControl_SelectedChanged));

        }

        private void WorkListControl_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the worklist's newly selected context onto the form, which loads the next
                // item.
                mForm.CurrentContext = mForm.WorklistForm.WorkListControl.CurrentContext;
            }
            finally
            {
                // The removal sits in finally so that a failing assignment still does not leave
                // the handler attached for later selections.
                EventHelper.UnRegisterEvent(mForm.WorklistForm.WorkListControl, "SelectedChanged", new EventHandler(WorkListControl_SelectedChanged));
            }
        }


        /// <summary>
        /// Method which returns if there are more items on the worklist or not
        /// </summary>
        public bool NextEnabled()
        {
            bool returnVal = false;

            // With no form, worklist form or worklist control, the button stays disabled and
            // nothing is subscribed.
            bool isCurrentContext = mForm != null && mForm.WorklistForm != null && mForm.WorklistForm.WorkListControl != null;

            if (isCurrentContext)
            {
                returnVal = mForm.WorklistForm.WorkListControl.isNextAvailable();
                if (!mSubscribedToWorkListRetrieved)
                {
                    EventHelper.RegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveFinished", new EventHandler(WorkListControl_OnRetrieveFinished));
                    EventHelper.RegisterEvent(mForm.WorklistForm.WorkListControl, "OnRetrieveStarted", new EventHandler(WorkListControl_OnRetrieveStarted));
                    EventHelper.RegisterEvent(mForm.WorklistForm, "FormClosing", new FormClosingEventHandler(WorklistForm_FormClosing));

                    mSubscribedToWorkListRetrieved = true;
                }
            }

            return returnVal;
        }


        private void WorkListControl_OnRetrieveStarted(object sender, System.EventArgs e)
        {
            if (mControl != null)
            {
                // Retrieval events can be raised off the UI thread; the control is only touched on
                // its own thread.
                if (!mControl.InvokeRequired)
                {
                    mControl.Enabled = false;
                }
                else
                {
                    // Re-posts the same handler to the UI thread, where InvokeRequired is false
                    // and the button is disabled.
                    mControl.BeginInvoke(new EventHandlerDelegate(WorkListControl_OnRetrieveStarted), new object[] {sender, e});
                }
            }
        }

        private void WorklistForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The sender here is the form and not a worklist control, so the disposed check in the
            // finished handler is skipped and the button is re-evaluated.
            WorkListControl_OnRetrieveFinished(sender, e);
        }

        /// <summary>
        /// Updates the enable status based on there is more jobs to get.
        /// </summary>
        protected void WorkListControl_OnRetrieveFinished(object sender, System.EventArgs e)
        {
            BaseWorkListControl baseWLControl = sender as BaseWorkListControl;
            // A worklist control that is disposing or disposed is not queried, and the button is
            // left as it is.
            if (baseWLControl != null && (baseWLControl.IsDisposed || baseWLControl.Disposing))
            {
            }
            else
            {
                if (mControl != null)
                {
                    if (!mControl.InvokeRequired)
                    {
                        // NextEnabled re-reads isNextAvailable, so the button comes back enabled
                        // only if another item exists after the fetch.
                        mControl.Enabled = NextEnabled();
                    }
                    else
                    {
                        mControl.BeginInvoke(new EventHandlerDelegate(WorkListControl_OnRetrieveFinished), new object[] {sender, e});
                    }
                }
            }
        }

        private delegate void EventHandlerDelegate(object sender, System.EventArgs e);
    }
}
