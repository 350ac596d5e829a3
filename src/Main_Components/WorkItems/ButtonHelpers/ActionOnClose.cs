/*
 * Asks the user what to do with unsaved work when the form that owns an action button is closing,
 * and reduces the answer to Yes, No or Cancel. Yes runs the button's action and lets the close
 * continue only if that action succeeds. No closes without saving, and Cancel keeps the form open.
 * The FormClosing handler is attached only after the base helper has found the parent form. When
 * the handler does not return early, report forms drop their change subscriptions and the base
 * mForm_Disposed cleanup runs.
 */
using System;
using System.Xml.XPath;
using System.Windows.Forms;

using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers
{
    public class ActionOnClose : ButtonHelper
    {
        /// <summary>
        /// Text for the full save prompt; every other branch shows a fixed message instead.
        /// </summary>
        private string mPrompt = "";

        public ActionOnClose(ActionButton aButton, string aPromptOnClose)
            : base(aButton)
        {
            mPrompt = aPromptOnClose;
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aControl_Disposed));
        }

        private void aControl_Disposed(object sender, EventArgs e)
        {
            ActionButton woab = (ActionButton)sender;
        }

        /// <summary>
        /// Runs once the base helper has located the parent form; if no form was found, no closing
        /// prompt is ever attached.
        /// </summary>
        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);
            if (mForm != null)
            {
                EventHelper.RegisterEvent(mForm, "FormClosing", new FormClosingEventHandler(ParentContextForm_FormClosing));
            }
        }

        private void ParentContextForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A form whose load was aborted skips every prompt and goes straight to cleanup.
            if (mForm.AbortLoad)
            {
                mForm_Disposed(this, null);
            }
            else
            {
                // A button with no AccessibleName is treated as full control; otherwise its
                // AccessibleName is the key used to look up the current user's authorization
                // level.
                string authorizationEntry = mControl.AccessibleName;
                AuthLevelEnum authLevel;
                if (authorizationEntry == null)
                {
                    authLevel = AuthLevelEnum.FullControl;
                }
                else
                {
                    authLevel = AuthorizationManager.GetAuthLevelCurrentUser(authorizationEntry);
                }

                // Prompting happens only for a form with changes, when the login is not dirty, the
                // form does not ignore the data lock on close and main.Closing is false; otherwise
                // the close goes straight to cleanup.
                if (!UserContext.getInstance().dirtyLogin &&
                    mForm.HasChanges &&
                    !mForm.IgnoreDataLockOnFormClose &&
                    !main.Closing)
                {
                    DialogResult result;

                    bool recovery = false;
                    if (mForm is ContextAwareRecoverableForm)
                    {
                        ContextAwareRecoverableForm recForm = (mForm as ContextAwareRecoverableForm);
                        recovery = recForm.RecoveryRequired;
                    }

                    // A form that needs recovery closes without saving and without asking.
                    if (recovery)
                    {
                        result = DialogResult.No;
                    }
                    else
                    {
                        // In the discard-only prompts the answer is remapped. Yes (continue and
                        // lose changes) becomes No, which closes without saving, and No becomes
                        // Cancel, which keeps the form open. The checks run in order: save not
                        // applicable, then missing full control, then a concurrency conflict.
                        if (mForm.SaveIsNA && mForm.HasChanges)
                        {
                            result = MessageBoxCS.Show(mForm, "There are unsaved changes on this form. Changes will be lost. Do you wish to continue?", "Close Window", MessageBoxButtons.YesNo);
                            if (result == DialogResult.Yes) result = DialogResult.No; else result = DialogResult.Cancel;
                        }
                        else if (authLevel != AuthLevelEnum.FullControl)
                        {
                            result = MessageBoxCS.Show(mForm, "There are unsaved changes on this form. Changes will be lost. Do you wish to continue?", "Close Window", MessageBoxButtons.YesNo);
                            if (result == DialogResult.Yes) result = DialogResult.No; else result = DialogResult.Cancel;
                        }
                        else if (mForm.SaveIsImpossible)
                        {
                            result = MessageBoxCS.Show(mForm, "Changes cannot be saved because of a concurency violation. Work will be lost. Do you wish to continue?", "Close Window", MessageBoxButtons.YesNo);
                            if (result == DialogResult.Yes) result = DialogResult.No; else result = DialogResult.Cancel;
                        }
                        else if (mForm.OwnsDataLock || !mForm.HadAcquiredTheDataLock)
                        {
                            MessageBoxButtons buttons = MessageBoxButtons.YesNoCancel;
                            if (!(RISShellView.getInstance().CancellableClose && mForm.CancellableClose))
                            {
                                buttons = MessageBoxButtons.YesNo;
                            }
                            result = MessageBoxCS.Show(mForm, mPrompt, "Close Window", buttons);
                        }
                        else
                        {
                            // Another holder has the data lock. If the close cannot be cancelled,
                            // the form closes without saving; otherwise the user confirms losing
                            // the work.
                            if (!(RISShellView.getInstance().CancellableClose && mForm.CancellableClose))
                            {
                                result = DialogResult.No;
                            }
                            else
                            {
                                result = MessageBoxCS.Show(mForm, "Changes cannot be saved because datalock can not be aquired. Work will be lost. Do you wish to continue?", "Close Window", MessageBoxButtons.YesNo);
                                if (result == DialogResult.Yes) result = DialogResult.No; else result = DialogResult.Cancel;
                            }
                        }
                    }
                    // Yes runs the button's action first. If the button is gone, or its action did
                    // not succeed or was aborted, the close is cancelled where allowed and cleanup
                    // is skipped either way.
                    if (result == DialogResult.Yes)
                    {
                        ((ActionButton)mControl).DoClick(this, null);
                        if (mControl == null || ((ActionButton)mControl).ActionSucceeded == false || ((ActionButton)mControl).mAbortAction)
                        {
                            if (RISShellView.getInstance().CancellableClose && mForm.CancellableClose)
                            {
                                e.Cancel = true;
                            }
                            return;
                        }
                    }
                    else
                    {
                        if (result == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Explicitly allows the close, clearing any cancel that another
                        // FormClosing handler may have set.
                        e.Cancel = false;
                    }
                }

                if (mForm != null)
                {
                    // Both report form types release the report helper's change and tab
                    // subscriptions on their dwContainer before the final cleanup.
                    if (mForm is ContextAwareDiagnose)
                    {
                        Velneto.LandeTor.r2Common.Word.ReportHelper.UnsubscribeFromDWChanges(((ContextAwareDiagnose)mForm).dwContainer);
                        Velneto.LandeTor.r2Common.Word.ReportHelper.UnsubscribeFromTabChanges(((ContextAwareDiagnose)mForm).dwContainer);
                    }
                    else if (mForm is ContextAwareCreateEditReport)
                    {
                        Velneto.LandeTor.r2Common.Word.ReportHelper.UnsubscribeFromDWChanges(((ContextAwareCreateEditReport)mForm).dwContainer);
                        Velneto.LandeTor.r2Common.Word.ReportHelper.UnsubscribeFromTabChanges(((ContextAwareCreateEditReport)mForm).dwContainer);
                    }
                }

                mForm_Disposed(this, null);
            }
        }
    }
}
