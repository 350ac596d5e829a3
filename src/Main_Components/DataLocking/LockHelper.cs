/*
 * Acquires worklist locks for status changes and, when another person holds a lock, shows a dialog
 * naming the holder and offering Override, Read Only or Cancel. The single-context
 * GetChangeStatusLock tries a plain lock, refuses if another tab's GUI lock manager already has
 * the returned key, and otherwise falls back to the dialog and, if chosen, an override call.
 * CanOverrideUserLocking decides whether the current holder may be overridden at all, based on
 * whether they are an external reporting user and on their reporting permissions. A list overload
 * locks many contexts without prompting, and AddContextToLock joins a second context onto an
 * existing lock.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Utils.MessageBoxExLib;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.DataLocking
{
    public static class LockHelper
    {
        /// <summary>
        /// Returns true only when this caller ends up holding the lock, either directly or through
        /// a successful override; every other path returns false.
        /// </summary>
        public static bool GetChangeStatusLock( RISContext aContext )
        {
            // True/False if user has View Lock permissions
            bool userViewLockHolderPermission = 
                AuthorizationManager.GetAuthLevelCurrentUser( "UI.Misc.Locks.ViewLockHolder" ) == AuthLevelEnum.Allow;

            bool lockStatus = false;

            // Try to lock the worklist.
            LockResult lr = RISDataStore.getInstance().LockWLData( aContext.SiteWorklistKey, -1 );

            //check whether this record is already locked by another tab
            if (GUILockManager.DoesAnyGUIManagerHaveTheLock(lr.MostSpecificKey) == true)
            {
                r2Common.Controls.MessageBoxCS.Show("Unable to change status because this record is being edited in another tab.", "Vue RIS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return lockStatus;
            }
            if ( lr.WasLockObtained )
            {
                lockStatus = true;
            }
            else
            {
                // No permission to override user locking or user is an External Reporter (who always falls in to override mode)...
                if ( AuthorizationManager.GetAuthLevelCurrentUser( "UI.Misc.Locks.ChangeStatusOverride" ) != AuthLevelEnum.Allow ||
                    !CanOverrideUserLocking( lr.LockedByPersonKey ) )
                {
                    // No Override or Read Only button is offered here, so the dialog can only be
                    // dismissed; its result is ignored and lockStatus stays false.
                    CheckIfUserOverrideOrReadOnly( lr, false, userViewLockHolderPermission, false );
                }
                else // Prompt user to override current status
                {
                    // The dialog offers Override and Cancel; only the "Override" value leads to
                    // the override call, and any other answer leaves lockStatus false.
                    string result = CheckIfUserOverrideOrReadOnly( lr, true, userViewLockHolderPermission, false );

                    if ( result == "Override" )
                    {
                        LockResult lrOverride = RISDataStore.getInstance().OverrideWLDataLock( aContext.SiteWorklistKey, aContext.StatusKey );

                        if ( lrOverride.WasLockObtained )
                            lockStatus = true;
                        else
                        {
                            // After a failed override the user is told to reopen the study and the
                            // method still returns false.
                            r2Common.Controls.MessageBoxCS.Show( "It was unable to obtain the lock with the Override method.  Please try to open the study again" );
                        }
                    }
                }
            }

            return lockStatus;
        }
        /// <summary>
        /// Attempt to re-lock deleted contexds or contexts that need to be re-locked otherwise
        /// </summary>
        /// <param name="lContexts"></param>
        /// <param name="lLockedContexts"></param>
        /// <param name="lUnlockedContexts"></param>
        /// <returns></returns>
        /// <remarks>
        ///  New overloaded method, hence keeping Original Lock Method GetChangeStatusLock() above, 
        ///  without breaking backward compatibility !(Bug fix: 92648)
        /// </remarks>
        public static bool GetChangeStatusLock(List<RISContext> lContexts, out List<RISContext> lLockedContexts, out List<RISContext> lUnlockedContexts)
        {
            // Starts true and turns false on any failure, but the loop keeps going, so every
            // context is tried and ends up in exactly one of the two lists. Example: three
            // contexts where only the second fails give locked = first and third, unlocked =
            // second, and a false return. An empty list returns true with both lists empty.
            bool multiLockStatus = true;
            lLockedContexts = new List<RISContext>();
            lUnlockedContexts = new List<RISContext>();

            // Attempt to lock contexts
            foreach (RISContext c in lContexts)
            {
                LockResult lr = RISDataStore.getInstance().LockWLData(c.SiteWorklistKey, decimal.MinusOne);
                if (lr.WasLockObtained)
                    lLockedContexts.Add(c);
                else
                {
                    lUnlockedContexts.Add(c);
                    multiLockStatus = false;
                }
            }

            return multiLockStatus;
        }
        public static string CheckIfUserOverrideOrReadOnly( LockResult aLockResult, bool isHasOverridePermission, bool isHasViewLockHolderPermission, bool isReadOnly )
        {
            // The names stay empty when the caller lacks the view-holder permission or when the
            // person lookup returns no rows; in the latter case the formatted message simply has
            // blanks where the name would be.
            string f = "";
            string l = "";
            if ( isHasViewLockHolderPermission )
            {
                // Attempt to pull user's name.  If we fail, it's not a huge deal...
                PersonResource pr = new PersonResource();
                RISDataStore.getInstance().getLookupTable( pr, pr.PERSON, pr.PERSON.PERSON_KEYColumn, aLockResult.LockedByPersonKey );
                if ( pr.PERSON.Count > 0 )
                {
                    f = pr.PERSON[0].FIRST_NAME;
                    l = pr.PERSON[0].LAST_NAME;
                }
            }

            MessageBoxEx mbx = MessageBoxExManager.CreateMessageBox( "" );
            mbx.Caption = GUIIntercept.ApplyTranslation( "Locked Record" );
            // Selects wording for a lock held on a dependent study rather than on the study
            // itself.
            if ( aLockResult.IsAdditionalWLKeysLocked )
            {
                if ( isHasViewLockHolderPermission )
                {
                    string s = GUIIntercept.ApplyTranslation( "The study could not be locked because one or more of its dependent studies are {0} {1} {2}." );
                    // Placeholder {0} becomes "on hold by " or "locked by " depending on IsOnHold,
                    // and {1} and {2} become the holder's first and last name.
                    mbx.Text = string.Format(
                        s,
                        aLockResult.IsOnHold ? "on hold by " : "locked by ", f, l );
                }
                else
                {
                    mbx.Text = GUIIntercept.ApplyTranslation( "The study could not be locked because one or more of its dependent studies are locked." );
                }
            }
            else
            {
                if ( isHasViewLockHolderPermission )
                {
                    string t = GUIIntercept.ApplyTranslation( "The study is currenlty {0} {1} {2}." );
                    mbx.Text = string.Format(
                        t,
                        aLockResult.IsOnHold ? "on hold by " : "locked by ", f, l );
                }
                else
                {
                    mbx.Text = GUIIntercept.ApplyTranslation( "The study is currenlty locked." );
                }
            }
            mbx.Icon = MessageBoxExIcon.Warning;

            int iOffset = 0;
            // Buttons appear in the order Override, Read Only, Cancel, with each optional one
            // included only when its flag is set.
            if ( isHasOverridePermission )
            {
                MessageBoxExCustomButton mbxcbO = new MessageBoxExCustomButton();
                mbxcbO.Text = GUIIntercept.ApplyTranslation( "Override" );
                mbxcbO.Value = "Override";
                mbxcbO.HelpText = GUIIntercept.ApplyTranslation( "Override the lock and open the study." );
                mbx.AddButton( mbxcbO );
                ++iOffset;
            }
          if (isReadOnly)
          { 
            MessageBoxExCustomButton mbxcbRO = new MessageBoxExCustomButton();
            mbxcbRO.Text = GUIIntercept.ApplyTranslation("Read Only");
            mbxcbRO.Value = "Read Only";
            mbxcbRO.HelpText = GUIIntercept.ApplyTranslation("Open the study in read only format.");
            mbx.AddButton(mbxcbRO);
            ++iOffset;
          }



            // Cancel is always added and marked as both the default and the cancel button, so the
            // dialog always has at least this choice.
            MessageBoxExCustomButton mbxcbC = new MessageBoxExCustomButton();
            mbxcbC.Text = GUIIntercept.ApplyTranslation( "Cancel" );
            mbxcbC.Value = "Cancel";
            mbxcbC.HelpText = GUIIntercept.ApplyTranslation( "Cancels the open of this study." );
            mbxcbC.IsCancelButton = true;
            mbxcbC.IsDefault = true;
            mbx.AddButton( mbxcbC );

            // The timer starts just before the dialog is shown, so the logged span is the time the
            // user spent deciding.
            DateTime start = DateTime.Now;

            string s2 = mbx.Show( Views.RISShellView.getInstance() );

            // Only non-Cancel answers are logged, which records how long Override or Read Only
            // decisions took.
            if ( s2 != "Cancel" )
            {
                DateTime end = DateTime.Now;
                r2Common.Logging.RISPerformanceLogManager.Log( "Dialog - Locked study", start, end );
            }
            // Returns the Value string of the chosen button, which callers compare against the
            // literals "Override", "Read Only" and "Cancel".
            return s2;
        }

        public static bool CanOverrideUserLocking( decimal LockedByPersonKey )
        {
            bool isExternalReportingUser = ReportingModeHelper.IsExternalReportingUser( LockedByPersonKey );

            // Returns false only when the holder is an external reporting user who is allowed all
            // five reporting forms; a holder who is not an external reporting user, or who lacks
            // any of the four main reporting forms or the locate-patient form, can be overridden.
            if ( !isExternalReportingUser || ( isExternalReportingUser &&
                ( !( AuthorizationManager.GetAuthLevel( "UI.PPS.VueReporting.OpenForm", LockedByPersonKey ) == AuthLevelEnum.Allow &&
                  AuthorizationManager.GetAuthLevel( "UI.PPS.VueReportingDiagnose.OpenForm", LockedByPersonKey ) == AuthLevelEnum.Allow &&
                  AuthorizationManager.GetAuthLevel( "UI.PPS.VueReportingCreateEditReport.OpenForm", LockedByPersonKey ) == AuthLevelEnum.Allow &&
                  AuthorizationManager.GetAuthLevel( "UI.PPS.VueReportingPresentation.OpenForm", LockedByPersonKey ) == AuthLevelEnum.Allow ) ||
                  AuthorizationManager.GetAuthLevel( "UI.PPS.VueReportingLocatePatient.OpenForm", LockedByPersonKey ) != AuthLevelEnum.Allow ) ) )
                return true;
            else
                return false;
        }

        /// <summary>Adds a second context to an existing lock - called when Keep Both returns.</summary>
        /// <param name="addedContext">The context to lock.</param>
        /// <param name="lockedContext">The context which already has a lock.</param>
        /// <param name="caf">The context aware form requesting this.</param>
        public static LockResult AddContextToLock( RISContext addedContext, RISContext lockedContext, ContextAwareForm caf )
        {
            if ( ContextAwareForm.cafLogger.IsDebugEnabled ) ContextAwareForm.cafLogger.Debug( "AddContextToLock started for SPSID:" + addedContext.SPSID.ToString() );
            // Joins the added context's worklist key onto the lock already held for the other
            // context's key.
            LockResult lr = RISDataStore.getInstance().JoinLock( addedContext.SiteWorklistKey, lockedContext.SiteWorklistKey, decimal.MinusOne, LockRowsType.SiteWorklist );
            // A GUI lock manager is also created when the store reports no new lock but the
            // current user is the holder, since the lock is already this user's.
            if ( lr.WasLockObtained || UserContext.getInstance().userPersonKey == lr.LockedByPersonKey )
            {
                GUILockManager glm = new GUILockManager( addedContext.SiteWorklistKey, caf, lr.MostSpecificKey, true );
            }

            if ( ContextAwareForm.cafLogger.IsDebugEnabled ) ContextAwareForm.cafLogger.Debug( "AddContextToLock finished" );

            // The raw result is returned so the caller can inspect WasLockObtained and the holder
            // itself.
            return lr;
        }
    }
}
