/*
 * Tests study locks between two sessions on study 903. The radiologist is the current user, and
 * OtherUser.SignIn gives the technologist a second data store. A held lock blocks a change-status
 * lock and reports its holder; of four ways to lock, only an override takes a study another user
 * holds; and a lock asked for a status the study has left is refused. Each finally releases the
 * lock from both sessions, so a failed assertion does not leave the study locked for later tests.
 */
using System;
using System.Collections.Generic;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Server
{
    public class LockTests
    {
        // The exam-done study of the seed data (WorklistTable.xml).
        private const decimal ExamDoneStudy = 903;

        [Fact]
        public void A_study_locked_by_one_user_is_refused_to_another_until_released()
        {
            Session.LoginAs(Session.Radiologist);
            RISDataStore technologist = OtherUser.SignIn(Session.Technologist);
            RISContext study = new RISContext { SiteWorklistKey = ExamDoneStudy };
            List<RISContext> locked, unlocked;
            try
            {
                // The technologist takes the lock first, and everything after checks how the
                // radiologist is turned away.
                Assert.True(technologist.LockWLData(ExamDoneStudy, -1).WasLockObtained);

                // GetChangeStatusLock returns false and puts the study it could not lock into
                // unlocked; Assert.Same proves that entry is the very context passed in.
                Assert.False(LockHelper.GetChangeStatusLock(new List<RISContext> { study }, out locked, out unlocked));
                Assert.Same(study, Assert.Single(unlocked));
                // The radiologist's own lock attempt reports the technologist's person key as the
                // holder.
                Assert.Equal(technologist.PersonKey, RISDataStore.getInstance().LockWLData(ExamDoneStudy, -1).LockedByPersonKey);

                technologist.UnlockWLData(ExamDoneStudy);
                Assert.True(LockHelper.GetChangeStatusLock(new List<RISContext> { study }, out locked, out unlocked));
            }
            finally
            {
                technologist.UnlockWLData(ExamDoneStudy);
                RISDataStore.getInstance().UnlockWLData(ExamDoneStudy);
            }
        }

        /// <summary>
        /// Each row gives a name for the failure message, a lock call made from the radiologist's
        /// store, and whether that call should take the study; only OverrideWLDataLock expects
        /// true.
        /// </summary>
        public static IEnumerable<object[]> WaysToLock()
        {
            yield return new object[] { "LockWLData", (Func<RISDataStore, LockResult>)(s => s.LockWLData(ExamDoneStudy, -1)), false };
            yield return new object[] { "OPEN_RO", (Func<RISDataStore, LockResult>)(s => s.LockWLData(ExamDoneStudy, -1, LockRowsType.SWL_RECORD, RISDataStore.LockStatusType.OPEN_RO)), false };
            yield return new object[] { "JoinLock", (Func<RISDataStore, LockResult>)(s => s.JoinLock(ExamDoneStudy, 901)), false };
            yield return new object[] { "OverrideWLDataLock", (Func<RISDataStore, LockResult>)(s => s.OverrideWLDataLock(ExamDoneStudy, -1)), true };
        }

        [Theory]
        [MemberData(nameof(WaysToLock))]
        public void Only_an_override_takes_a_study_that_another_user_holds(string aWay, Func<RISDataStore, LockResult> aLock, bool aTaken)
        {
            Session.LoginAs(Session.Radiologist);
            RISDataStore me = RISDataStore.getInstance();
            RISDataStore technologist = OtherUser.SignIn(Session.Technologist);
            try
            {
                technologist.LockWLData(ExamDoneStudy, -1);

                LockResult result = aLock(me);

                // aWay is the assert message, so a failing row names its way of locking.
                Assert.True(aTaken == result.WasLockObtained, aWay);
                Assert.Equal(aTaken ? me.PersonKey : technologist.PersonKey, result.LockedByPersonKey);
                // After an override the technologist can no longer lock; otherwise the
                // technologist still holds the study and locking it again succeeds.
                Assert.Equal(!aTaken, technologist.LockWLData(ExamDoneStudy, -1).WasLockObtained);
            }
            finally
            {
                technologist.UnlockWLData(ExamDoneStudy);
                me.UnlockWLData(ExamDoneStudy);
            }
        }

        [Fact]
        public void A_lock_for_a_status_that_the_study_has_left_is_refused()
        {
            Session.LoginAs(Session.Radiologist);
            RISDataStore me = RISDataStore.getInstance();
            try
            {
                // 903 is exam done (5), no longer scheduled (2).
                LockResult stale = me.LockWLData(ExamDoneStudy, 2);
                Assert.False(stale.WasLockObtained);
                Assert.True(stale.ItemNoLongerInSpecifiedStatus);

                Assert.True(me.LockWLData(ExamDoneStudy, 5).WasLockObtained);
            }
            finally
            {
                me.UnlockWLData(ExamDoneStudy);
            }
        }
    }
}
