/*
 * Keeps track, per study item key, of how many open GUI forms rely on a server-side worklist lock,
 * so that the lock is released on the server only after its last holder lets go. Each manager is
 * bound to a form. On creation it adds one to the shared count for its key and subscribes to the
 * form's context-change, data-closed, data-committed and disposal events. Closing or saving the
 * form gives the manager's count back. If the study is marked as held, only the count drops and
 * the server lock stays; otherwise the release path unlocks on the server once the count reaches
 * zero. An asynchronous save records the keys at close time so the commit handler later releases
 * the right lock.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Logging;
using System.Windows.Forms;
using System.Threading.Tasks;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.DataLocking
{
    public class GUILockManager
    {
        /// <summary>
        /// Taken from the form at Init and passed to the server unlock call, so the lock is
        /// released with the same row type that was requested.
        /// </summary>
        private LockRowsType mLockType;

        private const Decimal NO_STATUS = -1;

        //Provide a static list of all the reference count for each specific key found
        static Dictionary<Decimal, int> lockReferenceCount = new Dictionary<Decimal, int>();
        
        //the key of the most specific item within a study 
        private Decimal mMostSpecificKey = Decimal.MinValue;
        //the key of the most specific item within a study 
        public Decimal MostSpecificKey
        {
            get
            {
                return mMostSpecificKey;
            }
        }

        //the SiteWorklistKey which we're locking
        private Decimal mWorklistKey = Decimal.MinusOne;
        //the SiteWorklistKey which we're locking
        /// <summary>
        /// Will return -1 if no lock was obtained
        /// </summary>
        public Decimal WorklistKey
        {
            get
            {
                return mWorklistKey;
            }
        }

        //the form which the lock is attached to.  
        private ContextAwareForm mForm = null;

        /// <summary>
        /// Set on each context change from the current data context's read-only flag; a read-only
        /// manager skips the server unlock unless the form is semi view-only.
        /// </summary>
        bool mIsReadOnly = false;

        /// <summary>
        /// Returns true only when the key has an entry whose count is above zero; a missing key, or
        /// a count at zero or below, gives false.
        /// </summary>
        public static bool DoesAnyGUIManagerHaveTheLock( decimal mostSpecificKey )
        {
            if( lockReferenceCount.ContainsKey( mostSpecificKey ) )
            {
                if( lockReferenceCount[ mostSpecificKey ] > 0 )
                {
                    return true;
                }
            }

            return false;
        }

        //Hold the current tab data when asynchronous save data completes.
        private Decimal? mKeyBeingUpdatedAcync = default( Decimal? );
        //Hold the current tab worklist when asynchronous save data completes.
        private Decimal? mWLKeyBeingUpdatedAcync = default( Decimal? );
        //Hold if the old study is being held (hold - overview checkbox is checked) when asynchronous save data is being completed.
        private bool? mIsOnHoldBeingUpdatedAcync = default( bool? );

        #region Use of lock state to prevent userchaos

        public GUILockManager( decimal aWorklistKey, ContextAwareForm aForm, decimal MostSpecificKey, bool blnIgnoreContextChange )
        {
            Init( aWorklistKey, aForm, MostSpecificKey, blnIgnoreContextChange );
        }

        public GUILockManager( Decimal aWorklistKey, ContextAwareForm aForm, Decimal MostSpecificKey )
        {
            Init( aWorklistKey, aForm, MostSpecificKey, false );
        }

        /// <summary>
        /// With the form reference cleared, the public ReleaseLock no longer resets the form's
        /// OwnsDataLock flag, so releasing this lock leaves the form's ownership state alone.
        /// </summary>
        public void SetNonPrimaryLock()
        {
            mForm = null;
        }

        /// <summary>
        /// Decimal.MinValue means "no specific key" and is never counted. A first call for key 7
        /// creates the entry at 0 and raises it to 1, and a second call makes it 2.
        /// </summary>
        public static void IncrementReferenceCount( decimal specificKey )
        {
            if( specificKey != Decimal.MinValue )
            {
                if( !lockReferenceCount.ContainsKey( specificKey ) )
                {
                    lockReferenceCount[ specificKey ] = 0;
                }

                lockReferenceCount[ specificKey ]++;
            }
        }

        /// <summary>
        /// The count goes up here and nowhere in this method goes down, so each manager built this
        /// way must be released once. Passing blnIgnoreContextChange leaves out the context-change
        /// subscription. That handler is what subscribes to OnDataClosed and records the read-only
        /// flag.
        /// </summary>
        public void Init( decimal aWorklistKey, ContextAwareForm aForm, decimal MostSpecificKey, bool blnIgnoreContextChange )
        {
            mWorklistKey = aWorklistKey;
            mForm = aForm;
            mLockType = aForm.StudyLockRowsType;
            mMostSpecificKey = MostSpecificKey;

            IncrementReferenceCount( mMostSpecificKey );

            mForm.OwnsDataLock = true;

            if(!blnIgnoreContextChange)
            {
                EventHelper.RegisterEvent( mForm, "OnContextChanged", new ContextChanged( mForm_OnContextChanged ) );
            }
            EventHelper.RegisterEvent( mForm, "OnBusy", new EventHandler( mForm_OnBusy ) );
            EventHelper.RegisterEvent( mForm, "OnReady", new EventHandler( mForm_OnReady ) );
            EventHelper.RegisterEvent( mForm, "DataCommitted", new EventHandler( mForm_DataCommitted ) );
            EventHelper.RegisterEvent( mForm, "Disposed", new EventHandler( mForm_Disposed ) );
            EventHelper.RegisterEvent( mForm, "OnDataClosed", new EventHandler( mForm_OnDataClosed ) );
        }

        /// <summary>
        /// Does nothing unless the form closes studies automatically on save. The pending async
        /// values are cleared first so that stale keys from an earlier save are never reused.
        /// </summary>
        void mForm_OnDataClosed( object sender, EventArgs e )
        {
            Logger.Log( 101103, "GUILockManager mForm_OnDataClosed - enter." );
            mKeyBeingUpdatedAcync = default( Decimal? );
            mWLKeyBeingUpdatedAcync = default( Decimal? );
            mIsOnHoldBeingUpdatedAcync = default( bool? );

            if( mForm.CloseStudyOnSaveAutomatically ) //Check synchronous save first
            {
                // The async thread is saving the same data-store context that is being closed. The
                // keys and the hold checkbox state are kept, and the release waits for the
                // matching DataCommitted event.
                if( (mForm.CurrentContext != null) && (mForm.AsyncThreadContext != null) && (mForm.AsyncThreadContext.DSC == mForm.CurrentContext.DSC) )
                {
                    //Keep track on current data context to be unlocked when asynchronous save is done.
                    mKeyBeingUpdatedAcync = mMostSpecificKey;
                    mWLKeyBeingUpdatedAcync = mWorklistKey;

                    ArrayList occLst = ControlHelper.GetControlsByType( mForm, typeof( HoldCheckBox ), typeof( ContextAwareDWContainer ) );

                    if( occLst.Count > 0 )
                    {
                        // Only the first hold checkbox found on the form is read.
                        mIsOnHoldBeingUpdatedAcync = ( ( (HoldCheckBox)occLst[ 0 ] ).Checked );
                    }
                }
                else
                {
                    // With no data-store context there is nothing to check for hold, so only this
                    // manager's share of the count is given back.
                    if( mForm.CurrentContext != null && mForm.CurrentContext.DSC != null )
                    {
                        //If study is held, not to release the lock.
                        if( mForm.CurrentContext.DSC.IsOnHold )
                        {
                            Logger.Log( 101103, "GUILockManager mForm_OnDataClosed - Hold study is checked. Lock will not be released. mWorkListKey = " + mWorklistKey.ToString() + " mSpecificKey = " + mMostSpecificKey.ToString() );

                            lockReferenceCount[ mMostSpecificKey ]--;
                        }
                        else
                        {
                            ReleaseLock();
                        }
                    }
                    else
                    {
                        lockReferenceCount[ mMostSpecificKey ]--;
                    }
                }
            }
            Logger.Log( 101103, "GUILockManager mForm_OnDataClosed - exit." );
        }

        /// <summary>
        /// Unsubscribes everything this manager registered and drops the form reference; it does
        /// not touch the reference count or the server lock.
        /// </summary>
        public void Dispose()
        {
            EventHelper.UnRegisterAllEvents( this );
            mForm = null;
        }

        void mForm_Disposed( object sender, EventArgs e )
        {
            EventHelper.UnRegisterAllEvents( this );
            mForm = null;
        }

        /// <summary>
        /// The event arguments are cast straight to the saved-event type, so this handler expects
        /// only save notifications from the form.
        /// </summary>
        void mForm_DataCommitted( object sender, EventArgs e )
        {
            Logger.Log( 101103, "GUILockManager mForm_DataCommitted - enter." );
            ContextAwareFormSavedEventArgs eventArgs = (ContextAwareFormSavedEventArgs)e;
            ContextAwareForm currentEntityContextAwareForm = sender as ContextAwareForm;

            if( currentEntityContextAwareForm.CloseStudyOnSaveAutomatically ) //Check synchronous save first
            {
                //Save will be performed asynchronously in this case
                if( mKeyBeingUpdatedAcync.HasValue && eventArgs.WebMethod == "Async" )
                {
                    //If study is held, not to release the lock.
                    if( mIsOnHoldBeingUpdatedAcync.HasValue && mIsOnHoldBeingUpdatedAcync.Value )
                    {
                        Logger.Log( 101103, "GUILockManager mForm_DataCommitted - Async save - Hold study is checked. Lock will not be released. previousWorkListKey = " + mWLKeyBeingUpdatedAcync.Value.ToString() + " previousSpecificKey = " + mKeyBeingUpdatedAcync.Value.ToString() );

                        lockReferenceCount[ mKeyBeingUpdatedAcync.Value ]--;
                    }
                    else
                    {
                        ReleaseLock( mKeyBeingUpdatedAcync.Value, mWLKeyBeingUpdatedAcync.Value );
                    }
                    Logger.Log( 101103, "GUILockManager mForm_DataCommitted - exit." );
                    return;//Save asynchronously - return and unlock
                }

                // Synchronous save: the hold state is read live from the form's hold checkbox
                // instead of from a captured value.
                if( mForm.CurrentContext.DSC != null )
                {
                    //If study is held, not to release the lock.
                    ArrayList occLst = ControlHelper.GetControlsByType( mForm, typeof( HoldCheckBox ), typeof( ContextAwareDWContainer ) );
                    if( occLst.Count > 0 && ( ( (HoldCheckBox)occLst[ 0 ] ).Checked ) )
                    {
                        Logger.Log( 101103, "GUILockManager mForm_DataCommitted - Sync save - Hold study is checked. Lock will not be released. mWorkListKey = " + mWorklistKey.ToString() + " mSpecificKey = " + mMostSpecificKey.ToString() );

                        lockReferenceCount[ mMostSpecificKey ]--;
                    }
                    else
                    {
                        ReleaseLock();
                    }

                    //Make sure this isn't called again
                    EventHelper.UnRegisterEvent( "OnDataClosed", this );
                }
                else
                {
                    lockReferenceCount[ mMostSpecificKey ]--;
                }
            }
            Logger.Log( 101103, "GUILockManager mForm_DataCommitted - exit." );
        }

        void mForm_OnReady( object sender, EventArgs e )
        {
            
        }

        void mForm_OnBusy( object sender, EventArgs e )
        {
           
        }

        private void LockWasOverridenBySomeoneElse( LockResult lockResult )
        {
            if( mForm.CurrentContext.DSC != null && !mForm.CurrentContext.DSC.ReadOnly )//Don't log if it's already check out by myself and already in read only mode.
            {
                Logger.Log( 101103, "GUILockManager LockWasOverridenBySomeoneElse - mWorklistKey = " + mWorklistKey.ToString() );
                mForm.OwnsDataLock = false;
            }
        }

        /// <summary>
        /// Uses the same counting rule as the private ReleaseLock but needs no manager instance.
        /// When the count reaches zero, the server unlock runs on a background task without a lock
        /// type, and this method returns without waiting for it.
        /// </summary>
        public static void ReleaseLockAndReferenceCount( decimal specificKey, decimal workListKey )
        {
            Logger.Log( 101103, "GUILockManager ReleaseLock - enter. workListKey = " + workListKey.ToString() + " specificKey = " + specificKey.ToString() );
            //Decrease the reference count
            if( specificKey != Decimal.MinValue )
            {
                // An unknown key is created at 0 and decremented to -1. That is not above zero, so
                // the entry is removed and the unlock still goes ahead.
                if( !lockReferenceCount.ContainsKey( specificKey ) )
                {
                    lockReferenceCount[ specificKey ] = 0;
                }

                lockReferenceCount[ specificKey ]--;

                if( lockReferenceCount[ specificKey ] > 0 )
                {
                    Logger.Log( 101103, "GUILockManager ReleaseLock - Lock reference count is larger then 0. Lock will not be released. workListKey = " + workListKey.ToString() + " specificKey = " + specificKey.ToString() );
                    Logger.Log( 101103, "GUILockManager ReleaseLock - exit." );
                    return;
                }

                lockReferenceCount.Remove( specificKey );
            }

            Logger.Log( 101103, "GUILockManager ReleaseLock - Lock released. workListKey = " + workListKey.ToString() );
            Task.Factory.StartNew( () => RISDataStore.getInstance().UnlockWLData( workListKey ) );
            Logger.Log( 101103, "GUILockManager ReleaseLock - exit." );
        }

        /// <summary>
        /// Example: two managers hold key 7, so the count is 2. The first release brings it to 1
        /// and returns early. The second brings it to 0, removes the entry and unlocks the
        /// worklist. A MinValue key skips counting and unlocks directly.
        /// </summary>
        private void ReleaseLock( decimal specificKey, decimal workListKey )
        {
            Logger.Log( 101103, "GUILockManager ReleaseLock - enter. workListKey = " + workListKey.ToString() + " specificKey = " + specificKey.ToString() );
            
            //Decrease the reference count
            if( specificKey != Decimal.MinValue )
            {
                if( !lockReferenceCount.ContainsKey( specificKey ) )
                {
                    lockReferenceCount[ specificKey ] = 0;
                }

                lockReferenceCount[ specificKey ]--;

                if( lockReferenceCount[ specificKey ] > 0 )
                {
                    Logger.Log( 101103, "GUILockManager ReleaseLock - Lock reference count is larger then 0. Lock will not be released. workListKey = " + workListKey.ToString() + " specificKey = " + specificKey.ToString() );
                    Logger.Log( 101103, "GUILockManager ReleaseLock - exit." );
                    return;
                }

                lockReferenceCount.Remove( specificKey );
            }


            // The unlock is sent only if this manager was not in read-only mode, or if the form is
            // semi view-only. Here mForm is read only in the read-only case.
            if( !mIsReadOnly || mForm.SemiViewOnly )
            {
                Logger.Log( 101103, "GUILockManager ReleaseLock - Lock released. workListKey = " + workListKey.ToString() );
                RISDataStore.getInstance().UnlockWLData( workListKey, mLockType );
            }
            Logger.Log( 101103, "GUILockManager ReleaseLock - exit." );
        }

        /// <summary>
        /// Clears the form's ownership flag before releasing, when a form is still attached, so the
        /// form no longer treats itself as the lock holder.
        /// </summary>
        public void ReleaseLock()
        {
            if( mForm != null )
                mForm.OwnsDataLock = false;
            ReleaseLock( mMostSpecificKey, mWorklistKey );
        }

        /// <summary>
        /// Subscribing OnDataClosed here ties the release to this context, so the lock is given
        /// back when the form closes its data.
        /// </summary>
        private void mForm_OnContextChanged( RISContext aContext )
        {
            Logger.Log( 101103, "GUILockManager mForm_OnContextChanged - enter." );
            // Also make sure to free up the lock on closing the form.
            // The mPatientView (owner of the Data Locking) refreshes after this event, causing this lock to be obsolete.
            // When this module does not release the lock properly, the main.cs will wrongly dispose the webservice client.
            EventHelper.RegisterEvent( mForm, "OnDataClosed", new EventHandler( mForm_OnDataClosed ) );

            mIsReadOnly = mForm.CurrentContext.DSC != null && mForm.CurrentContext.DSC.ReadOnly;
            mForm.OwnsDataLock = true;
            Logger.Log( 101103, "GUILockManager mForm_OnContextChanged - exit." );
        }

        /// <summary>
        /// Switches the manager to a new study and adds one to the new key's count. The old key's
        /// count is not lowered here, so the previous lock must be released separately or kept on
        /// purpose.
        /// </summary>
        internal void ChangeLock( decimal newMostSpecificKey, decimal newWorklistKey )
        {
            Logger.Log( 101103, "GUILockManager ChangeLock - enter. newWorklistKey = " + newWorklistKey.ToString() + " newMostSpecificKey = " + newMostSpecificKey.ToString() );

            //Update the most specific key to new value
            mMostSpecificKey = newMostSpecificKey;
            //Update the worklist key to the new entity key...
            mWorklistKey = newWorklistKey;

            if( mMostSpecificKey != Decimal.MinValue )
            {
                if( !lockReferenceCount.ContainsKey( mMostSpecificKey ) )
                {
                    lockReferenceCount[ mMostSpecificKey ] = 0;
                }

                lockReferenceCount[ mMostSpecificKey ]++;
            }
            Logger.Log( 101103, "GUILockManager ChangeLock - exit." );
        }

        /// <summary>
        /// Requires both captured async keys to have values, since .Value is read at the top and at
        /// the end. The current lock is given up, or only its count is lowered when the study is on
        /// hold, and the manager then points back at the study saved asynchronously.
        /// </summary>
        public void ReturnToPreviousLock()
        {
            Logger.Log( 101103, "GUILockManager ReturnToPreviousLock - enter. previousWorklistKey = " + mWLKeyBeingUpdatedAcync.Value.ToString() + " previousMostSpecificKey = " + mKeyBeingUpdatedAcync.Value.ToString() );
            //Release the lock
            if( mForm.CurrentContext.DSC != null && mForm.CurrentContext.DSC.IsOnHold )
            {
                //Hold in Hold....
                Logger.Log( 101103, "GUILockManager ReturnToPreviousLock - Hold study is checked. Lock will not be released. mWorkListKey = " + mWorklistKey.ToString() + " mSpecificKey = " + mMostSpecificKey.ToString() );

                lockReferenceCount[ mMostSpecificKey ]--;
            }
            else
            {
                ReleaseLock();
            }

            //Update the most specific key to new value
            mMostSpecificKey = mKeyBeingUpdatedAcync.Value;
            //Update the worklist key to the new entity key...
            mWorklistKey = mWLKeyBeingUpdatedAcync.Value;
            Logger.Log( 101103, "GUILockManager ReturnToPreviousLock - exit." );
        }
        #endregion

        /// <summary>
        /// A static lock for callers without a manager. The count is raised only when the server
        /// reports success, using the most specific key the server returns rather than the worklist
        /// key passed in.
        /// </summary>
        public static LockResult LockAndReferenceCount( Decimal aSiteWorklistKey, Decimal aStatusKey )
        {
            Logger.Log( 101103, "GUILockManager LockWLData - enter. aSiteWorklistKey = " + aSiteWorklistKey.ToString() );
            LockResult lockResult = RISDataStore.getInstance().LockWLData( aSiteWorklistKey, aStatusKey );

            if( lockResult.WasLockObtained )
            {
                Logger.Log( 101103, "GUILockManager LockWLData - Lock was obtained. aSiteWorklistKey = " + aSiteWorklistKey.ToString() );
                IncrementReferenceCount( lockResult.MostSpecificKey );
            }
            Logger.Log( 101103, "GUILockManager LockWLData - exit." );
            return lockResult;
        }

        /// <summary>
        /// Requests a read-write lock with the form's row type. On success ChangeLock moves this
        /// manager onto the new study and counts it.
        /// </summary>
        public LockResult LockWLData( Decimal aSiteWorklistKey, Decimal aStatusKey )
        {
            Logger.Log( 101103, "GUILockManager LockWLData - enter. aSiteWorklistKey = " + aSiteWorklistKey.ToString() );
            LockResult lockResult = RISDataStore.getInstance().LockWLData( aSiteWorklistKey, aStatusKey, mForm.StudyLockRowsType, RISDataStore.LockStatusType.LockForReadWrite );

            if( lockResult.WasLockObtained )
            {
                Logger.Log( 101103, "GUILockManager LockWLData - Lock was obtained. aSiteWorklistKey = " + aSiteWorklistKey.ToString() );
                ChangeLock( lockResult.MostSpecificKey, aSiteWorklistKey);
            }
            Logger.Log( 101103, "GUILockManager LockWLData - exit." );
            return lockResult;
        }

        /// <summary>
        /// Only the key passed in is logged. The hold itself is requested for the site worklist key
        /// of the form's current context, with the form's row type, and the server's result is
        /// returned unchanged.
        /// </summary>
        public LockResult HoldWLData( decimal aSiteWorklistKey, DateTime HoldPeriod )
        {
            Logger.Log(124207, "aSiteWorklistKey = " + aSiteWorklistKey.ToString() );
            LockResult lockResult = RISDataStore.getInstance().HoldWLData( mForm.CurrentContext.SiteWorklistKey, HoldPeriod, mForm.StudyLockRowsType );

            Logger.Log( 124208 );
            return lockResult;

        }
    }
}
