/*
 * Builds a display record for one user from lookup tables cached in the data store: the person's
 * name, their first resource ID, the description of that resource's role and the description of
 * its organization unit. All lookups run in the constructor, so a new instance is fully filled or
 * left partly filled. An unknown person key shows a translated message box and leaves only the key
 * set. Equality and hashing use only the person key.
 */
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using System;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    public class SingleUserDisplay : IEquatable<SingleUserDisplay>
    {
        public long UserPersonKey { get; set; }

        public string LastName { get; set; }
        public string FirstName { get; set; }

        public string ResourceID { get; set; }

        public string ResourceRole { get; set; }
        public string WorkLocation { get; set; }

        /// <summary>
        /// Any exception during the lookups is logged rather than rethrown, so callers always get
        /// an object and must tolerate null name, resource or location fields.
        /// </summary>
        public SingleUserDisplay(long personKey)
        {
            try
            {
                UserPersonKey = personKey;

                ApplicationUser svcUserPexample = new ApplicationUser();
                svcUserPexample = (ApplicationUser)RISDataStore.getInstance().getLookupTable(svcUserPexample.DataSetName);
                ApplicationUser.PERSONRow personRow = svcUserPexample.PERSON.FindByPERSON_KEY(personKey);
                if (personRow == null)
                {
                    MessageBoxCS.Show(GUIIntercept.ApplyTranslation("This person is not a RIS user"));
                    return;
                }
                // else proceed


                PersonResource pr = new PersonResource();
                pr = (PersonResource)RISDataStore.getInstance().getLookupTable(pr.DataSetName);
                // The filter string selects every resource row for this person. Only the first
                // match is used, and with no match the resource, role and location fields stay
                // null.
                ApplicationUser.RESOURCE_IDRow[] resIdRowArr = (ApplicationUser.RESOURCE_IDRow[])(svcUserPexample.RESOURCE_ID).Select("PERSON_KEY = " + personKey);
                ApplicationUser.RESOURCE_IDRow resIdRow = null;
                if ((resIdRowArr != null) && (resIdRowArr.Count() > 0))
                {
                    resIdRow = resIdRowArr[0];
                }

                if (personRow != null)//this should really always exist
                {
                    FirstName = personRow.FIRST_NAME;
                    LastName = personRow.LAST_NAME;
                    if (resIdRow != null)
                    {
                        ResourceID = resIdRow.RESOURCE_ID;

                        ResourceRole rr = new ResourceRole();
                        rr = (ResourceRole)RISDataStore.getInstance().getLookupTable(rr.DataSetName);
                        // The role comes from the resource row's role key, not from the person
                        // row.
                        ResourceRole.RESOURCE_ROLERow resTypeRow = rr.RESOURCE_ROLE.FindByRESOURCE_ROLE_KEY(resIdRow.RESOURCE_ROLE_KEY);
                        ResourceRole = resTypeRow.DESCRIPTION;
                    }

                    if (resIdRow != null)
                    {
                        OrganizationStructure supOrgStructure = new OrganizationStructure();
                        supOrgStructure = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(supOrgStructure.DataSetName);
                        OrganizationStructure.ORG_STRUCTURERow orgStructRow = supOrgStructure.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(resIdRow.ORG_STRUCTURE_KEY);
                        // WorkLocation stays null when the resource row's organization key has no
                        // entry in the organization table.
                        if (orgStructRow != null)
                        {
                            WorkLocation = orgStructRow.DESCRIPTION;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to the instant-message client logger, and the full exception text is
                // included in the message.
                log4net.ILog _logger = LogManager.GetCachedLogger(EnumExtension.DisplayName(IMLoggers.InstantMessageClient));
                _logger.Error(string.Format("SingleUserDisplay failed: {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Two displays for the same person key are equal even if their names or roles differ. A
        /// null argument is never equal.
        /// </summary>
        public bool Equals(SingleUserDisplay other)
        {
            return other != null && this.UserPersonKey == other.UserPersonKey;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SingleUserDisplay);
        }

        /// <summary>
        /// Hashing the same key as Equals keeps sets and dictionaries consistent, so duplicate
        /// users collapse into one entry.
        /// </summary>
        public override int GetHashCode()
        {
            return UserPersonKey.GetHashCode();
        }
    }
}
