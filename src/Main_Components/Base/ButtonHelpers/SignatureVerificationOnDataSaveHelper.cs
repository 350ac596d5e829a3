using System;
using System.Windows.Forms;


using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.Configuration;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;


using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers
{
    class SignatureVerificationOnDataSaveHelper : ButtonHelper
    {
        #region --------------- Constructors ----------------
        public SignatureVerificationOnDataSaveHelper(WebServiceActionButton aButton) : base(aButton)
        {
            EventHelper.RegisterEvent(aButton, "Disposed", new EventHandler(aButton_Disposed));
            // Runs after validation and before the web service call, so it can still abort the
            // save or switch the signing user.
            EventHelper.RegisterEvent(aButton, "PostValidate", new EventHandler(verifyCredentials));
            EventHelper.RegisterEvent(aButton, "PostAction", new EventHandler(aButton_PostAction));
            //Events registered in Button_OnParentFound
        }
        protected override void Button_OnParentFound(object sender, EventArgs e)
        {
            base.Button_OnParentFound(sender, e);

            //Register for events after the parent form has been made avaliable.  Should only be called once
            if (mForm != null)
            {
                // All three outcomes restore credentials, so the original user is back whether the
                // save commits, fails or fails validation.
                EventHelper.RegisterEvent(mForm, "DataCommitted", new EventHandler(restoreCredentials));
                EventHelper.RegisterEvent(mForm, "DataCommitFailed", new EventHandler(restoreCredentials));
                EventHelper.RegisterEvent(mForm, "DataValidationFailed", new EventHandler(restoreCredentials));
            }
        }
        #endregion

        #region ------------- Event Handlers -----------------
        private void aButton_Disposed(object sender, EventArgs e)
        {
            mForm = null;
            mControl = null;
            EventHelper.UnRegisterAllEvents(this);
        }
        #endregion

        #region ------------------ Methods ------------------
        /// <summary>
        /// Called before the message is sent to the web service
        /// </summary>
        private void verifyCredentials(object sender, EventArgs e)
        {
            // Without changes and without ForceSave there is nothing to sign, so no prompt appears
            // and the action goes ahead.
            if (!((WebServiceActionButton)mControl).ForceSave && !mForm.HasChanges) return; //If no changes, there's nothing to save, so nothing to sign

            if (mForm.SignaturePromptSuccessful())
            {
                // A zero signer key, or the same person who is logged in, needs no switch of user,
                // locks or authorization.
                if (mForm.aSignatureControl.SignaturePersonKey != 0 && mForm.aSignatureControl.OriginalPersonKey != mForm.aSignatureControl.SignaturePersonKey)
                {
                    //Check that the signing user has sufficient permissions to do this function
                    if (AuthorizationManager.GetAuthLevel(mControl.AccessibleName, mForm.aSignatureControl.SignaturePersonKey) != AuthLevelEnum.NONE)
                    {
                        // Notifications are suppressed while locks are overridden for the other
                        // user; PostAction turns them back on.
                        mForm.SuppressOverrideNotifications = true;

                        // With several contexts, each row's worklist lock is released using the
                        // status key of the current context only.
                        if (mForm.CurrentContexts.Count > 0)
                            foreach (RISContext rowVal in mForm.CurrentContexts)
                                RISDataStore.getInstance().OverrideWLDataLock(rowVal.SiteWorklistKey, mForm.CurrentContext.StatusKey, LockRowsType.RELEASE_LOCK);
                        else
                            RISDataStore.getInstance().OverrideWLDataLock(mForm.CurrentContext.SiteWorklistKey, mForm.CurrentContext.StatusKey, LockRowsType.RELEASE_LOCK);
                        
                        // From here the form's authorization levels belong to the signing user
                        // until restoreCredentials runs.
                        AuthorizationManager.Register(mForm, mForm.aSignatureControl.SignaturePersonKey); //Register the new user with the form's authorization levels
                    }
                    else
                    {
                        // The action is aborted after credentials are reset, so nothing is saved
                        // under the unauthorized signer.
                        MessageBoxCS.Show("You do not have permissions to perform this action. Reverting back to signed in user.", "Vue RIS");
                        //Reset the web service login to use the originally logged in user
                        mForm.aSignatureControl.changeNetworkCredentials(mForm.aSignatureControl.OriginalUser, mForm.aSignatureControl.OriginalPassword);
                        ((WebServiceActionButton)mControl).AbortAction();

                    }
                }
            }
            else //Credential verification failed
            {
                ((WebServiceActionButton)mControl).AbortAction();
            }
        }
        
        /// <summary>
        /// Restore the original network credentials after the save is still.
        /// NOTE: This must be temporary as each action to the data store requires authentication.
        /// </summary>
        private void restoreCredentials(object sender, EventArgs e)
        {
            // Only acts when a signature was verified and came from a different person, mirroring
            // the test in verifyCredentials.
            if (mForm.aSignatureControl != null && mForm.aSignatureControl.SignatureVerfied)
            {
                if (mForm.aSignatureControl.SignaturePersonKey != 0 && mForm.aSignatureControl.OriginalPersonKey != mForm.aSignatureControl.SignaturePersonKey)
                {
                    //Reset the web service login to use the originally logged in user
                    mForm.aSignatureControl.changeNetworkCredentials(mForm.aSignatureControl.OriginalUser, mForm.aSignatureControl.OriginalPassword);
                    // The lock override is repeated with status -1 now that the original
                    // credentials are back.
                    if (mForm.CurrentContexts.Count > 0)
                        foreach (RISContext rowVal in mForm.CurrentContexts)
                            RISDataStore.getInstance().OverrideWLDataLock(rowVal.SiteWorklistKey, -1, LockRowsType.RELEASE_LOCK);
                    else
                        RISDataStore.getInstance().OverrideWLDataLock(mForm.CurrentContext.SiteWorklistKey, -1, LockRowsType.RELEASE_LOCK);

                    // Authorization is returned to the originally logged in person after the
                    // credential switch.
                    AuthorizationManager.SetAuthLevelCurrentUser(mForm.aSignatureControl.OriginalPersonKey);
                }
            }
        }

        private void aButton_PostAction(object sender, EventArgs e)
        {
            // mForm is null once the button is disposed, so this may run after cleanup.
            if (mForm != null)           
                mForm.SuppressOverrideNotifications = false;            
        }

        #endregion
    }
}
