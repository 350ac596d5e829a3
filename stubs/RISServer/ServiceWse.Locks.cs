// In-process stand-in for the RIS application server: the study locks. A lock is held per
// worklist row (site worklist key) by one person; joined rows share their lock's holder; a held
// (on hold) row stays locked until its date; the server answers every lock call from this table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>The server's lock table.</summary>
        protected class LockTable
        {
            private class Entry
            {
                public decimal PersonKey;
                public LockRowsType Rows;
                public DateTime HoldUntil;
            }

            private readonly Dictionary<decimal, Entry> mLocks = new Dictionary<decimal, Entry>();

            public decimal Holder(decimal key)
            {
                lock (mLocks)
                {
                    Entry e;
                    return mLocks.TryGetValue(key, out e) ? e.PersonKey : -1m;
                }
            }

            public bool IsHeld(decimal key)
            {
                lock (mLocks)
                {
                    Entry e;
                    return mLocks.TryGetValue(key, out e) && e.HoldUntil > DateTime.Now;
                }
            }

            public bool TryTake(decimal key, decimal person, LockRowsType rows, bool force)
            {
                lock (mLocks)
                {
                    Entry e;
                    if (mLocks.TryGetValue(key, out e) && e.PersonKey != person && !force)
                        return false;
                    mLocks[key] = new Entry { PersonKey = person, Rows = rows, HoldUntil = e != null && e.PersonKey == person ? e.HoldUntil : DateTime.MinValue };
                    return true;
                }
            }

            public void Hold(decimal key, decimal person, DateTime until)
            {
                lock (mLocks)
                {
                    mLocks[key] = new Entry { PersonKey = person, Rows = LockRowsType.SiteWorklist, HoldUntil = until };
                }
            }

            public void Release(decimal key, decimal person)
            {
                lock (mLocks)
                {
                    Entry e;
                    if (mLocks.TryGetValue(key, out e) && (e.PersonKey == person || person < 0) && e.HoldUntil <= DateTime.Now)
                        mLocks.Remove(key);
                }
            }
        }

        protected static readonly LockTable mLocks = new LockTable();

        /// <summary>Person key of the user signed in on this proxy (-1 before logon).</summary>
        protected decimal mSessionPersonKey = -1m;

        /// <summary>The worklist rows that a lock of this kind takes in with the given row.</summary>
        protected static List<decimal> LockedRows(decimal siteWorklistKey, LockRowsType rows)
        {
            var keys = new List<decimal> { siteWorklistKey };
            DataRow row = Db.FindByKey("SITE_WORKLIST", siteWorklistKey);
            if (row == null || rows == LockRowsType.OnlySSRow || rows == LockRowsType.SWL_RECORD || rows == LockRowsType.RELEASE_LOCK)
                return keys;
            string column = rows == LockRowsType.AllRelaredToPatientLogic ? "PATIENT_PERSON_KEY" : (ServerDatabase.Value(row, "LINKED_ID") != null ? "LINKED_ID" : "PPS_KEY");
            object value = ServerDatabase.Value(row, column);
            decimal number;
            if (value != null && !(ServerDatabase.TryDecimal(value, out number) && number <= 0))
                keys.AddRange(Db.Find("SITE_WORKLIST", column, value).Select(r => Convert.ToDecimal(r["SITE_WORKLIST_KEY"])).Where(k => !keys.Contains(k)));
            return keys;
        }

        /// <summary>
        /// Takes the lock on a worklist row (and the rows that go with it) for the signed-in user.
        /// A status key above zero must still be the row's status.
        /// </summary>
        protected LockResult TakeLock(decimal siteWorklistKey, decimal statusKey, LockRowsType rows, bool force)
        {
            LockResult result = new LockResult { MostSpecificKey = siteWorklistKey, LockedByPersonKey = -1m };
            DataRow row = Db.FindByKey("SITE_WORKLIST", siteWorklistKey);
            if (row != null && statusKey > 0 && ServerDatabase.Value(row, "STATUS_KEY") != null && Convert.ToDecimal(row["STATUS_KEY"]) != statusKey)
            {
                result.ItemNoLongerInSpecifiedStatus = true;
                return result;
            }
            List<decimal> keys = LockedRows(siteWorklistKey, rows);
            decimal other = keys.Select(k => mLocks.Holder(k)).FirstOrDefault(h => h >= 0 && h != mSessionPersonKey);
            result.IsOnHold = keys.Any(k => mLocks.IsHeld(k));
            if (other > 0 && !force)
            {
                result.LockedByPersonKey = other;
                result.IsAdditionalWLKeysLocked = mLocks.Holder(siteWorklistKey) != other;
                return result;
            }
            foreach (decimal k in keys)
                mLocks.TryTake(k, mSessionPersonKey, rows, true);
            result.WasLockObtained = true;
            result.LockedByPersonKey = mSessionPersonKey;
            return result;
        }

        /// <summary>Releases the signed-in user's lock on a worklist row and the rows that went with it.</summary>
        protected void ReleaseLock(decimal siteWorklistKey)
        {
            foreach (decimal k in LockedRows(siteWorklistKey, LockRowsType.SiteWorklist))
                mLocks.Release(k, mSessionPersonKey);
        }

        /// <summary>Takes the lock on a row from whoever holds it (or releases it, for RELEASE_LOCK).</summary>
        public LockResult OverrideWLDataLock(decimal siteWorklistKey, decimal statusKey, LockRowsType rowsType = LockRowsType.SiteWorklist)
        {
            return Call("OverrideWLDataLock", new object[] { siteWorklistKey, statusKey, rowsType }, () =>
            {
                if (rowsType == LockRowsType.RELEASE_LOCK)
                {
                    ReleaseLock(siteWorklistKey);
                    return new LockResult { WasLockObtained = false, MostSpecificKey = siteWorklistKey, LockedByPersonKey = -1m };
                }
                decimal previous = mLocks.Holder(siteWorklistKey);
                LockResult taken = TakeLock(siteWorklistKey, -1m, rowsType, true);
                if (previous >= 0 && previous != mSessionPersonKey)
                    NotifyOverride(siteWorklistKey);
                return taken;
            });
        }

        /// <summary>Tells the holders of the overridden lock (the RIS services' push notification).</summary>
        private void NotifyOverride(decimal siteWorklistKey)
        {
            RisServices.Models.OverrideStudyLocks details = new RisServices.Models.OverrideStudyLocks();
            details.SiteWorklistKeys.Add((long)siteWorklistKey);
            DataRow row = Db.FindByKey("SITE_WORKLIST", siteWorklistKey);
            if (row != null)
            {
                details.FirstNameOfPatient = Convert.ToString(ServerDatabase.Value(row, "FIRST_NAME"));
                details.LastNameOfPatient = Convert.ToString(ServerDatabase.Value(row, "LAST_NAME"));
            }
            DataRow person = Db.FindByKey("PERSON", mSessionPersonKey);
            if (person != null)
            {
                details.FirstNameOfPersonOverrideLock = Convert.ToString(ServerDatabase.Value(person, "FIRST_NAME"));
                details.LastNameOfPersonOverrideLock = Convert.ToString(ServerDatabase.Value(person, "LAST_NAME"));
            }
            RisServices.Client.RSNotifications.RaiseOverrideStudyLocks(details);
        }

        /// <summary>
        /// Adds a row to the lock that the user holds on another row: the new row is locked for the
        /// same holder. A quick check by force only asks whether another user holds the new row.
        /// </summary>
        public LockResult JoinLock(decimal siteWorklistKey, decimal lockedSiteWorklistKey, decimal statusKey = -1m, LockRowsType rowsType = LockRowsType.SiteWorklist)
        {
            return Call("JoinLock", new object[] { siteWorklistKey, lockedSiteWorklistKey, statusKey, rowsType }, () =>
            {
                decimal holder = mLocks.Holder(siteWorklistKey);
                LockResult result = new LockResult { MostSpecificKey = lockedSiteWorklistKey > 0 ? lockedSiteWorklistKey : siteWorklistKey, LockedByPersonKey = holder };
                if (holder >= 0 && holder != mSessionPersonKey)
                    return result;
                if (rowsType == LockRowsType.QuickCheckLockByForce)
                {
                    result.WasLockObtained = true;
                    return result;
                }
                foreach (decimal k in LockedRows(siteWorklistKey, rowsType))
                    mLocks.TryTake(k, mSessionPersonKey, rowsType, false);
                result.WasLockObtained = true;
                result.LockedByPersonKey = mSessionPersonKey;
                return result;
            });
        }

        /// <summary>Puts a row on hold for the user until the given time; others cannot lock it meanwhile.</summary>
        public LockResult HoldWLData(decimal siteWorklistKey, DateTime holdUntil, LockRowsType rowsType)
        {
            return Call("HoldWLData", new object[] { siteWorklistKey, holdUntil, rowsType }, () =>
            {
                decimal holder = mLocks.Holder(siteWorklistKey);
                if (holder >= 0 && holder != mSessionPersonKey)
                    return new LockResult { MostSpecificKey = siteWorklistKey, LockedByPersonKey = holder };
                foreach (decimal k in LockedRows(siteWorklistKey, rowsType))
                    mLocks.Hold(k, mSessionPersonKey, holdUntil);
                return new LockResult { WasLockObtained = true, IsOnHold = true, MostSpecificKey = siteWorklistKey, LockedByPersonKey = mSessionPersonKey };
            });
        }

        /// <summary>Releases the user's locks on the listed rows.</summary>
        public void UnlockWLKeys(List<decimal> siteWorklistKeys)
        {
            Call("UnlockWLKeys", new object[] { siteWorklistKeys }, () =>
            {
                foreach (decimal k in siteWorklistKeys)
                    mLocks.Release(k, mSessionPersonKey);
            });
        }

        /// <summary>Whether the worklist row is still in the given status.</summary>
        public bool confirmWLItemInStatus(decimal siteWorklistKey, decimal statusKey)
        {
            return Call("confirmWLItemInStatus", new object[] { siteWorklistKey, statusKey }, () =>
            {
                DataRow row = Db.FindByKey("SITE_WORKLIST", siteWorklistKey);
                return row != null && ServerDatabase.SameValue(row["STATUS_KEY"], statusKey);
            });
        }
    }
}
