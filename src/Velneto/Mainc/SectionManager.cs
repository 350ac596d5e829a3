/*
 * Keeps one shared record of the level-3 organization sections, the org keys the current user may
 * work with, and the currently selected section. The static constructor builds the instance, and
 * its private constructor runs three steps in order: load the sections, compute the user's org
 * keys, then pick the starting section. Org keys are expanded into all their descendants by
 * walking the org structure's data relations. Setting SectionCode pushes the value to the shell
 * view data, raises OnSectionChanged and updates the user context. ResetInstance repeats all
 * loading by building a new instance.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using System.Data.SqlClient;
using Velneto.LandeTor.r2Common.DataSetItems;
using Velneto.LandeTor.r2Common.Utils;
using System.Text;
using Velneto.LandeTor.Logging;
using System.Data;

namespace Velneto.Mainc
{
    public class SectionManager
    {
        #region Instance Variables

        /// <summary>
        /// Shared instance. ResetInstance replaces it, so a caller still holding the old reference
        /// keeps that object's data and event subscribers.
        /// </summary>
        private static SectionManager mInstance;
        private Decimal mSectionCode;
        /// <summary>
        /// Maps each level-3 ORG_STRUCTURE_KEY to its DESCRIPTION; LoadSections fills it.
        /// </summary>
        private Dictionary<Decimal, String> SectionCodeToTextConverter;

        /// <summary>
        /// Keys are held as decimal strings, so every membership test is a string comparison. The
        /// list stays null until loadUsersRoleOrgKeys assigns it.
        /// </summary>
        public List<string> mlstRoleOrgKeys = null;

        #endregion

        #region Constructor

        static SectionManager()
        {
            mInstance = new SectionManager();
        }

        /// <summary>
        /// The new instance's constructor sets SectionCode before anyone can subscribe to it, so
        /// handlers attached to the old instance are not told about the reset.
        /// </summary>
        public void ResetInstance()
        {
            SectionManager.mInstance = new SectionManager();
        }

        private SectionManager()
        {
            Logger.Log(101336, "Loading Started:" + DateTime.Now.TimeOfDay);
            SectionCodeToTextConverter = new Dictionary<decimal, string>();
            LoadSections();          
            // This call must come before the Contains check below, because it is what assigns
            // mlstRoleOrgKeys.
            loadUsersRoleOrgKeys();

            Decimal decmlDefaultOrg=UserPreferenceContainer.getInstance().DefaultLocation;
            // The default location is matched by its ToString form; for example, 12 matches the
            // key "12".
            if (mlstRoleOrgKeys.Contains(decmlDefaultOrg.ToString()))
            {
                SectionCode=decmlDefaultOrg;
            } 
            else if(mlstRoleOrgKeys.Count>0)
            {
                // Falls back to the first permitted key in insertion order, which is the first
                // stored worklist key or the first active role key.
                SectionCode = Convert.ToDecimal(mlstRoleOrgKeys[0]);
            }
            else
            {
                // With no permitted keys the code is -1, and Section then returns null unless -1
                // is a section key.
                SectionCode = -1;
            }
            Logger.Log(101336, "Loading Finished:" + DateTime.Now.TimeOfDay); 
        }

        /// <summary>
        /// Keeps the first occurrence of each value in its original order; for example,
        /// ["5","7","5"] becomes ["5","7"].
        /// </summary>
        private List<string> RemoveDuplicateValues(List<string> alstContainingDuplicates)
        {
            List<string> lstWithUniqueValues = new List<string>();
            foreach(string strInArray in alstContainingDuplicates)
            {
                if (!lstWithUniqueValues.Contains(strInArray))
                {
                    lstWithUniqueValues.Add(strInArray);
                }
            }
            return lstWithUniqueValues;
        }


        #endregion

        #region Public Interface

        /// <summary>
        /// Clearing first lets this be called again without Add failing on keys that are already
        /// present.
        /// </summary>
        public void LoadSections()
        {
            Logger.Log(101334); 
            SectionCodeToTextConverter.Clear();
            Velneto.LandeTor.Datastore.WebReference.OrganizationStructure dsOrgStructure
              = new Velneto.LandeTor.Datastore.WebReference.OrganizationStructure();
            dsOrgStructure.Relations.Clear();
            //Retrieve the values that are at level 3
            dsOrgStructure.Merge(OrgStructureHelper.GetRowsAtLevel(3));
            foreach (Velneto.LandeTor.Datastore.WebReference.OrganizationStructure.ORG_STRUCTURERow wOrgRow in dsOrgStructure.ORG_STRUCTURE.Rows)
            {
                SectionCodeToTextConverter.Add(wOrgRow.ORG_STRUCTURE_KEY, wOrgRow.DESCRIPTION);
            }
        }

        /// <summary>
        /// Fills mlstRoleOrgKeys. When per-user worklist organizations are enabled and the user has
        /// a stored list, the result is each stored key with its descendants plus the role keys.
        /// Otherwise it is the role keys alone.
        /// </summary>
        public void loadUsersRoleOrgKeys()
        {
            List<string> lstRoleOrgKeys = new List<string>();
            List<string> lstWorkListOrgKeys = new List<string>(); 
            ApplicationUser dsAppUser = new ApplicationUser();
            dsAppUser = UserContext.getInstance().userDetail;
            // Get Org keys and children from OrgStructure table
            OrganizationStructure dsOrgStructure = new Velneto.LandeTor.Datastore.WebReference.OrganizationStructure();
            RISDataStore.getInstance().loadLookupTable(dsOrgStructure);
            // Any exception in this block sends control to the catch, which falls back to role
            // keys only. Examples are a null WORKLIST_ORGANIZATIONS (null passes the Empty check
            // and Split then throws) or a non-numeric entry that Decimal.Parse rejects.
            try
            {
                // Get Org Keys from the appUser
                string strOrgKeys = UserContext.getInstance().userDetail.APPLICATION_USER[0].WORKLIST_ORGANIZATIONS;
                lstRoleOrgKeys = getAllOrgKeysAndChildrenFromDB(dsAppUser, dsOrgStructure);
                // Start: Code added to filter worklist based on user preferance
                if (GUIConfiguration.getInstance().WorklistOrganizationsPerUser && strOrgKeys!=string.Empty)
                {
                    lstWorkListOrgKeys.AddRange(strOrgKeys.Split(new char[] { ',' }));
                    List<string> lstTemp = new List<string>();
                    foreach (String strWrk in lstWorkListOrgKeys)
                    {
                        Decimal decWrk = Decimal.Parse(strWrk);
                        OrganizationStructure.ORG_STRUCTURERow wOrgRow1
                          = dsOrgStructure.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(decWrk);
                        // An unknown stored key gives a null row, and the helper then returns an
                        // empty list, so that key is silently dropped.
                        lstTemp.AddRange(getAllOrgKeyAndChildrenForUserPref(wOrgRow1));
                    }
                    lstTemp.AddRange(lstRoleOrgKeys);
                    // Remove Duplicate Rows from the list as child duplicate keys were getting added to the list in above execution,
                    // getting distinct list, updating databse with Org list
                    lstTemp = RemoveDuplicateValues(lstTemp);
                    // Writes back only when the merged list is longer than the stored list. For
                    // example, stored "10" (1 entry) whose children are 11 and 12 gives 3 > 1, so
                    // "10,11,12" is saved. On the next load it is 3 against 3, so nothing is
                    // written.
                    if (lstTemp.Count > lstWorkListOrgKeys.Count)
                    {
                        SaveOrgKeysToAppUser(lstTemp);
                    }
                    mlstRoleOrgKeys = lstTemp;
                }
                // END:: Code added to filter worklist based on user preferance
                else
                {
                    mlstRoleOrgKeys = RemoveDuplicateValues(lstRoleOrgKeys);
                }
            }
            catch (Exception)
            {
                // Exception occured mostly while reading Org list from APPLICATION_USER table.
                 // Get Org keys and children from OrgStructure table
                lstRoleOrgKeys.Clear();
                lstRoleOrgKeys = getAllOrgKeysAndChildrenFromDB(dsAppUser, dsOrgStructure);
                mlstRoleOrgKeys = lstRoleOrgKeys;
            }
            finally
            {
                dsAppUser.Dispose();
                dsOrgStructure.Dispose();
            }
        }

        /// <summary>
        /// Prepare a delimited string of Org Keys and updates Org keys to app user
        /// </summary>
        /// <param name="aLstOfOrgKeysToSave"></param>
        private void SaveOrgKeysToAppUser(List<string> aLstOfOrgKeysToSave)
        {
            // Joins the keys with commas and trims the trailing comma; an empty list yields an
            // empty string.
            StringBuilder sbOrgKeys = new StringBuilder();
            String strOrgKeys = string.Empty; 
            foreach(string strOrgKey in aLstOfOrgKeysToSave)
            {
                sbOrgKeys.Append(strOrgKey);
                sbOrgKeys.Append(",");
            }
            strOrgKeys = sbOrgKeys.ToString().TrimEnd(new char[]{','});
            ApplicationUser dsAppUser;
            dsAppUser = UserContext.getInstance().userDetail;
            dsAppUser.APPLICATION_USER[0].WORKLIST_ORGANIZATIONS = strOrgKeys;
            // Persists the whole user dataset through the datastore, including the changed
            // WORKLIST_ORGANIZATIONS.
            RISDataStore.getInstance().updateLookupTable(dsAppUser);
        }

        /// <summary>
        /// Returns the row's key followed by all its descendants, or an empty list for a null row.
        /// </summary>
        private List<string> getAllOrgKeyAndChildrenForUserPref(OrganizationStructure.ORG_STRUCTURERow wOrgRow)
        {
            List<String> lstOrgKeys = new List<string>();
            if (wOrgRow != null)
            {
                if (!lstOrgKeys.Contains(wOrgRow.ORG_STRUCTURE_KEY.ToString()))
                {
                    lstOrgKeys.Add(wOrgRow.ORG_STRUCTURE_KEY.ToString());
                    lstOrgKeys.AddRange(getAllOrgKeyChildren(wOrgRow));
                }
            }
            return lstOrgKeys;
        }

        /// <summary>
        /// Walks the user's RESOURCE_ID rows. It skips deleted rows, whose column values can no
        /// longer be read, and rows not marked ACTIVE "Y". For each remaining org key found in
        /// ORG_STRUCTURE it adds the key and its descendants. Overlapping subtrees can repeat keys,
        /// hence the final de-duplication.
        /// </summary>
        private List<String> getAllOrgKeysAndChildrenFromDB(ApplicationUser dsAppUser, OrganizationStructure dsOrgStructure)
        {
            List<string> lstRoleOrgKeys = new List<string>();
            foreach (ApplicationUser.RESOURCE_IDRow rowResource in dsAppUser.RESOURCE_ID)
            {
                if (rowResource.RowState == DataRowState.Deleted)
                    continue;

                Decimal roleOrgKey = (Decimal)(rowResource.ORG_STRUCTURE_KEY);
                OrganizationStructure.ORG_STRUCTURERow wOrgRow
                  = dsOrgStructure.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(roleOrgKey);
                if (wOrgRow != null)
                {
                    if (!lstRoleOrgKeys.Contains(wOrgRow.ORG_STRUCTURE_KEY.ToString()) && rowResource.ACTIVE=="Y")
                    {
                        lstRoleOrgKeys.Add(wOrgRow.ORG_STRUCTURE_KEY.ToString());
                        lstRoleOrgKeys.AddRange(getAllOrgKeyChildren(wOrgRow));
                    }
                }
            }
            return RemoveDuplicateValues(lstRoleOrgKeys);
        }

        /// <summary>
        /// Depth-first, pre-order: each child's key comes before that child's own descendants. The
        /// casts assume every followed relation returns ORG_STRUCTURE rows, and recursion ends only
        /// if the hierarchy has no cycles.
        /// </summary>
        private List<string> getAllOrgKeyChildren(OrganizationStructure.ORG_STRUCTURERow wOrgRow)
        {
            List<string> lstOrgKeys = new List<string>();
            if (wOrgRow.Table.ChildRelations.Count > 0)
            {
                foreach (DataRelation drel in wOrgRow.Table.ChildRelations)
                {
                    //Condition added to exclude Prov Role org
                    if (drel.RelationName == "ORG_STRUCT_X_PROV_TYPE_ID_FK1")
                    {
                        continue;
                    }
                    foreach (DataRow dr in wOrgRow.GetChildRows(drel))
                    {
                        lstOrgKeys.Add(((OrganizationStructure.ORG_STRUCTURERow)dr).ORG_STRUCTURE_KEY.ToString());
                        // This tests the table's relations, not whether this row has children, so
                        // leaf rows still recurse and return an empty list.
                        if (dr.Table.ChildRelations.Count > 0)
                        {
                            lstOrgKeys.AddRange(getAllOrgKeyChildren((OrganizationStructure.ORG_STRUCTURERow)dr));
                        }
                    }
                }
            }
            return lstOrgKeys;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers alter this manager's
        /// state.
        /// </summary>
        public List<string> getUsersRoleOrgKeys
        {
            get { return mlstRoleOrgKeys; }
        }

        /// <summary>
        /// Also returns the live dictionary that LoadSections clears and refills.
        /// </summary>
        public Dictionary<Decimal, String> Sections
        {
            get
            {
                return SectionCodeToTextConverter;
            }
        }

        /// <summary>
        /// Null when the current code is not a level-3 section, for example -1 or a permitted key
        /// deeper in the hierarchy.
        /// </summary>
        public String Section
        {
            get {
                String strSec = null;
                if (SectionCodeToTextConverter.ContainsKey(this.mSectionCode))
                    strSec = (String)SectionCodeToTextConverter[this.mSectionCode];
                return strSec;
            }
        }

        public static SectionManager Instance
        {
            get
            {
                return SectionManager.mInstance;
            }
        }


        public Decimal SectionCode
        {
            get { return mSectionCode; }
            // Runs every time it is set, even with an unchanged value. Handlers run before
            // UserContext.CurrentOrganization is updated, so during the event they still see the
            // previous organization there.
            set
            {
                mSectionCode = value;
                RISShellViewDataElements.SectionCode = value;
                if (OnSectionChanged != null)
                {
                    OnSectionChanged(this, null);
                }

                if (UserContext.getInstance() != null)
                {
                    UserContext.getInstance().CurrentOrganization = mSectionCode;
                }
            }
        }



        /// <summary>
        /// Raised with null EventArgs, so handlers must not read the args.
        /// </summary>
        public event EventHandler OnSectionChanged;

        #endregion


    }
}
