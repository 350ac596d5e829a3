/*
 * Decides what happens when an action button acts as a cancel: once the button's parent form is
 * found it hooks the button's PreAction event. It inspects the form's recovery,
 * save-applicability, change and read-only state, and may ask the user. It then aborts the
 * button's action, runs the subclass's mButton_OnAction, and raises CancelEvent with a
 * DialogResult. Subscribers receive a CancelEventArgs carrying Yes, No or Cancel, though the event
 * is declared as a plain EventHandler so they must cast the arguments.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;


namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    /// <summary>
    /// Handles the cancel button press.
    /// </summary>
    abstract class CancelActionHelper : ButtonHelper
    {
        /// <summary>
        /// Carries the outcome of the cancel decision to CancelEvent subscribers; the result is
        /// fixed at construction and read-only.
        /// </summary>
        public class CancelEventArgs : EventArgs
        {
            private DialogResult mDialogResult;
          

            public CancelEventArgs(DialogResult dialogResult)
            {
                mDialogResult = dialogResult;
            }

            public System.Windows.Forms.DialogResult DialogResult
            {
                get { return mDialogResult; }
            }
        } 

        /// <summary>
        /// Raised from mButton_PreAction through fireCancelEvent; handlers must cast EventArgs to
        /// CancelEventArgs to read the result.
        /// </summary>
        public event EventHandler CancelEvent;
        /// <summary>
        /// Indicates if we should prompt the user when a dirty state is detected before allowing the
        /// cancel function to complete.
        /// </summary>
        private bool mPromptForSave
        {
            get
            {
                return mTmpInternalPromptForSave;
            }
            set
            {
                mTmpInternalPromptForSave = value;
            }
        }

        /// <summary>
        /// Defaults to true, so the single-argument constructor keeps prompting enabled.
        /// </summary>
        private bool mTmpInternalPromptForSave=true;

        public CancelActionHelper(ActionButton aButton) : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
        }

        private void aControl_Disposed(object sender, System.EventArgs e)
        {
            ActionButton lButton = (ActionButton)sender;
        }

        public CancelActionHelper(ActionButton aButton, bool aPromptForSave) : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
            // Only this constructor can switch the save prompt off, and the flag is consulted only
            // by the last prompting branch of mButton_PreAction.
            mPromptForSave = aPromptForSave;
        }


        /// <summary>
        /// A little higher level than our button handling which requires the parent form to have completely
        /// loaded.
        /// </summary>
        protected override void Button_OnParentFound(object sender, System.EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            // The PreAction handler is attached only once the parent is found, so
            // mButton_PreAction, which reads mForm, is not wired up before then.
            EventHelper.RegisterEvent(mControl, "PreAction", new EventHandler(mButton_PreAction));
        }

        abstract protected void mButton_OnAction(object sender, System.EventArgs e);
        /// <summary>
        /// Called before we do anything.  This is the pre-answer as compared to the answer that OnAction provides.
        /// </summary>
        protected virtual void mButton_PreAction(object sender, System.EventArgs e)
        {
            // Branches are tried in order and only the first match runs; for example a recoverable
            // form that still requires recovery closes without any prompt even if it has changes.
            bool canFullyRecover = false;

            if(mForm is ContextAwareRecoverableForm)
            {
                ContextAwareRecoverableForm caf = mForm as ContextAwareRecoverableForm;

                canFullyRecover = caf.RecoveryRequired; //Recoverable forms can always recover except when they've 
                //closed once and the context is already saved.

            }
            if(canFullyRecover)
            {
                ((ActionButton)mControl).AbortAction();
                // Here the subclass action runs before the event fires, whereas the other closing
                // branches fire the event first.
                mButton_OnAction(sender, e);
                fireCancelEvent(DialogResult.No);
                
            }
            else if (mForm.SaveIsNA && mForm.HasChanges) //These forms should not have save button
            {
                WebServiceActionButton lWSActionBtn = sender as WebServiceActionButton;
                // When the sender is not a WebServiceActionButton, or ForceSave is set, this
                // branch neither prompts nor raises CancelEvent.
                if (lWSActionBtn != null &&
                        lWSActionBtn.ForceSave == false)
                {
                    DialogResult dialogResult = MessageBoxCS.Show("There are unsaved changes on this form. Changes will be lost. Do you wish to continue?", "Close Window", MessageBoxButtons.YesNo);

                    if (dialogResult == DialogResult.Yes)
                    {
                        ((ActionButton)mControl).AbortAction();
                        fireCancelEvent(DialogResult.No);
                        mButton_OnAction(sender, e);
                    }
                    else
                    {
                        ((ActionButton)mControl).AbortAction();
                        fireCancelEvent(DialogResult.Cancel);
                    }
                }  
                
            }
            else if (mForm.SaveIsNA && !mForm.HasChanges)//These forms should not have save button
            {
                ((ActionButton)mControl).AbortAction();
                // No changes on a form without save: close without asking, reporting No.
                fireCancelEvent(DialogResult.No);
                mButton_OnAction(sender, e);
            }
            else if (!mForm.CurrentContext.DSC.ReadOnly && mForm.HasChanges && mPromptForSave &&
                     !mForm.AutoSavePreviousNext)
            {
                //Close without prompt for save if AutoSavePreviousNext is set
                DialogResult Result = MessageBoxCS.Show("Do you want to save your changes?", "Close Window", MessageBoxButtons.YesNoCancel);

                // Yes leaves the button's action un-aborted and skips mButton_OnAction; only
                // subscribers learn that the user wants to save.
                if (Result == DialogResult.Yes)
                {
                    fireCancelEvent(DialogResult.Yes);
                }
                else if (Result == DialogResult.No)
                {
                    ((ActionButton) mControl).AbortAction();
                    fireCancelEvent(DialogResult.No);
                    mButton_OnAction(sender, e);
                }
                else
                {//Cancel=DialogResult.Cancel
                    ((ActionButton) mControl).AbortAction();
                    fireCancelEvent(DialogResult.Cancel);
                }
            }
            else
            {
                // Read-only context, no changes, prompting disabled or AutoSavePreviousNext set:
                // report No without aborting the action or calling mButton_OnAction.
                fireCancelEvent(DialogResult.No);
            }

        }

        private void fireCancelEvent(DialogResult dialogResult)
        {
            // With no subscribers the result is simply discarded.
            if (CancelEvent!=null) 
            {
                CancelEvent(this, new CancelEventArgs(dialogResult));
            }
        }
    }
}
