using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.UI.Main_Components.RISShell
{
    /// <summary>
    /// The recently opened patients as the first items of a menu (the shell's File menu without the ribbon): the most
    /// recent first, at most MaxRecentContextMenuItems, one per patient ID; clicking an item
    /// opens the patient. Each user of a session keeps their own list.
    /// </summary>
    public class RecentContextMenuItemManager
    {
        private int mMaxItems;
        private ToolStripMenuItem mHome = null;
        private List<ToolStripMenuItem> mItems = new List<ToolStripMenuItem>();
        private List<ToolStripMenuItem> mShown = new List<ToolStripMenuItem>();
        private Dictionary<decimal, List<ToolStripMenuItem>> mCachedUserItems = new Dictionary<decimal, List<ToolStripMenuItem>>();

        public RecentContextMenuItemManager(int aMaxItems)
        {
            mMaxItems = aMaxItems;
        }

        /// <summary>
        /// The menu whose drop-down lists the patients.
        /// </summary>
        public void setMenuItemHome(ToolStripMenuItem aHome)
        {
            mHome = aHome;
            Refill();
        }

        public int MaxRecentContextMenuItems
        {
            get { return mMaxItems; }
            set
            {
                mMaxItems = value;
                while (mItems.Count > mMaxItems && mItems.Count > 0)
                {
                    mItems.RemoveAt(mItems.Count - 1);
                }
                Refill();
            }
        }

        /// <summary>
        /// Puts the context's patient at the top of the list.
        /// </summary>
        public void addContextHistoryItem(RISContext aContextItem)
        {
            if (aContextItem == null)
            {
                return;
            }
            RISContext copy = new RISContext();
            copy.PatientFullName = aContextItem.PatientFullName;
            copy.PatientPK = aContextItem.PatientPK;
            copy.PatientID = PrimaryPatientID(aContextItem);
            copy.DSC = aContextItem.DSC;
            if (string.IsNullOrEmpty(copy.PatientID))
            {
                return;
            }
            mItems.RemoveAll(item => ((PatientModeLauncher)item.Tag).mContext.PatientID == copy.PatientID);
            PatientModeLauncher launcher = new PatientModeLauncher(copy);
            ToolStripMenuItem menuItem = new ToolStripMenuItem(MaskTextHelper.ApplyMask(GUIConfiguration.getInstance().IDMaskFormat, copy.PatientID.ToUpper()) + " " + copy.PatientFullName);
            menuItem.Name = copy.PatientID;
            menuItem.Tag = launcher;
            menuItem.Click += launcher.OnContextHistoryItemSelected;
            mItems.Insert(0, menuItem);
            while (mItems.Count > mMaxItems && mItems.Count > 0)
            {
                mItems.RemoveAt(mItems.Count - 1);
            }
            Refill();
        }

        /// <summary>
        /// The patient's ID changed: the entry under the old ID is replaced by one under the new.
        /// </summary>
        internal void PatientIdChange(decimal personKey, string prevID, string newId)
        {
            RISContext context = new RISContext();
            context.DSC = RISDataStore.getInstance().getPatientDetails(personKey);
            context.PatientPK = personKey;
            context.PatientID = newId;
            ToolStripMenuItem old = mItems.Find(item => ((PatientModeLauncher)item.Tag).mContext.PatientID == prevID);
            if (old != null)
            {
                context.PatientFullName = ((PatientModeLauncher)old.Tag).mContext.PatientFullName;
                mItems.Remove(old);
            }
            addContextHistoryItem(context);
        }

        /// <summary>
        /// Keeps the current user's list aside (another user takes over the workstation).
        /// </summary>
        public void cacheCurrentUserMenuItemState(decimal aUserKey)
        {
            mCachedUserItems[aUserKey] = new List<ToolStripMenuItem>(mItems);
        }

        /// <summary>
        /// Shows the user's kept list, or an empty one; true when the user had a kept list.
        /// </summary>
        public bool initUserMenuItemState(decimal aUserKey)
        {
            List<ToolStripMenuItem> saved;
            bool found = mCachedUserItems.TryGetValue(aUserKey, out saved);
            mItems = found ? saved : new List<ToolStripMenuItem>();
            mCachedUserItems.Remove(aUserKey);
            Refill();
            return found;
        }

        private static string PrimaryPatientID(RISContext aContext)
        {
            if (aContext.DSC != null && aContext.DSC.patientDetail != null)
            {
                DataRow[] primary = aContext.DSC.patientDetail.PATIENT_ID_LIST.Select(
                    Velneto.LandeTor.Datastore.DSDetails.PatientDetail.PATIENT_ID_LIST.PRIMARYColumn.ColumnName + " = 'Y'");
                if (primary.Length > 0)
                {
                    return ((PatientDetail.PATIENT_ID_LISTRow)primary[0]).PATIENT_ID;
                }
            }
            return aContext.PatientID;
        }

        /// <summary>
        /// The patients go at the top of the home menu, above its own items (the File menu keeps
        /// Logout, Exit and the rest below them).
        /// </summary>
        private void Refill()
        {
            if (mHome == null)
            {
                return;
            }
            foreach (ToolStripMenuItem shown in mShown)
            {
                mHome.DropDownItems.Remove(shown);
            }
            mShown = new List<ToolStripMenuItem>(mItems);
            for (int i = 0; i < mShown.Count; i++)
            {
                mHome.DropDownItems.Insert(i, mShown[i]);
            }
        }
    }
}
