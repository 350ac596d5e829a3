/*
 * Static helpers for the broadcast message UI. BuildAvailableApplicationUsersTable starts from the
 * cached application-user lookup data set. It keeps active resource IDs and fills in each person's
 * name and enabled flag, then looks up work location and role from the organization-structure and
 * resource-role lookup sets. It returns only enabled users, one row per resource ID, with display
 * columns first, and logs start and end with elapsed milliseconds to a performance logger.
 * CombineBitmaps joins several images side by side into one strip.
 */
namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using InstantMessageServices.Common;
    using InstantMessageServices.Common.Enums;
    using Lib.util;
    using Datastore;
    using System;
    using System.Data;
    using System.Drawing;
    using WebReference = Velneto.LandeTor.Datastore.WebReference;

    internal static class BroadcastMessageHelper
    {
        /// <summary>
        /// Translated once, when the class is first used. The text says the controls list users by
        /// resource ID while messages are sent by person key.
        /// </summary>
        public static string HelpTextPersonKeyVSResourceID = GUIIntercept.ApplyTranslation("Tool tip the control display users by resource ID but the message will be send by person key");

        /// <summary>
        /// Info calls on this logger are guarded by IsInfoEnabled, so message strings are built
        /// only when that level is on.
        /// </summary>
        public static log4net.ILog PerfLogger = LogManager.GetCachedLogger("RISActions");
        public static DataTable BuildAvailableApplicationUsersTable()
        {
            LogManager.GetCachedLogger(IMLoggers.Broadcast.DisplayName()).Debug("buildAvailableUsersTable function start.");
            if (PerfLogger.IsInfoEnabled) PerfLogger.Info("Broadcast buildAvailableUsersTable function start.");
            Int32 start = Environment.TickCount;

            WebReference.ApplicationUser webAuthenticatedUsers = new WebReference.ApplicationUser();
            // The new instance serves only to supply DataSetName. The cached lookup set for that
            // name replaces it and is cast to the typed set.
            webAuthenticatedUsers = (WebReference.ApplicationUser)RISDataStore.getInstance().getLookupTable(webAuthenticatedUsers.DataSetName);

            DataView resourceView = new DataView(webAuthenticatedUsers.RESOURCE_ID);
            // Keeps only resource ID rows whose ACTIVE value is 'Y'.
            resourceView.RowFilter = "ACTIVE = 'Y'";

            // Copies five key and ID columns without removing duplicates. Each new column below
            // takes its data type from its source column, so the later assignments match.
            DataTable availableUsers = resourceView.ToTable(false, new string[] { "RESOURCE_ID_KEY", "PERSON_KEY", "ORG_STRUCTURE_KEY", "RESOURCE_ROLE_KEY" , "RESOURCE_ID" });
            availableUsers.Columns.Add(new DataColumn("Name", webAuthenticatedUsers.PERSON.Columns[webAuthenticatedUsers.PERSON.FIRST_NAMEColumn.ColumnName].DataType));
            availableUsers.Columns.Add(new DataColumn("Enabled", webAuthenticatedUsers.APPLICATION_USER.Columns[webAuthenticatedUsers.APPLICATION_USER.ENABLEDColumn.ColumnName].DataType));

            WebReference.OrganizationStructure organizationStructures = new WebReference.OrganizationStructure();
            organizationStructures = (WebReference.OrganizationStructure)RISDataStore.getInstance().getLookupTable(organizationStructures.DataSetName);
            availableUsers.Columns.Add(new DataColumn("Work Location", organizationStructures.ORG_STRUCTURE.Columns[organizationStructures.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName].DataType));

            WebReference.ResourceRole resourceRoles = new WebReference.ResourceRole();
            resourceRoles = (WebReference.ResourceRole)RISDataStore.getInstance().getLookupTable(resourceRoles.DataSetName);
            availableUsers.Columns.Add(new DataColumn("Role", resourceRoles.RESOURCE_ROLE.Columns[resourceRoles.RESOURCE_ROLE.DESCRIPTIONColumn.ColumnName].DataType));

            // Each lookup runs only when its key is non-null and a match is found. Otherwise Name,
            // Enabled, Work Location or Role stays DBNull.
            foreach (DataRow row in availableUsers.Rows)
            {
                if (row["PERSON_KEY"] != DBNull.Value)
                {
                    // Keys are unboxed as Decimal, the type the typed data set's Find methods
                    // take. A key column of another type would throw here.
                    WebReference.ApplicationUser.PERSONRow personRow = webAuthenticatedUsers.PERSON.FindByPERSON_KEY((Decimal)row["PERSON_KEY"]);
                    if (personRow != null)
                    {
                        // Builds "Last, First Middle". TrimEnd drops the trailing space left by an
                        // empty middle name, so "Lee, Ann " becomes "Lee, Ann".
                        row["Name"] = string.Format("{0}, {1} {2}", personRow["LAST_NAME"],
                            personRow["FIRST_NAME"], personRow["MIDDLE_NAME"]).TrimEnd();
                    }

                    WebReference.ApplicationUser.APPLICATION_USERRow appUserRow = webAuthenticatedUsers.APPLICATION_USER.FindByPERSON_KEY((Decimal)row["PERSON_KEY"]);
                    if (appUserRow != null)
                    {
                        // Rows with no matching application user keep a DBNull Enabled value, and
                        // the final filter drops them.
                        row["Enabled"] = appUserRow[webAuthenticatedUsers.APPLICATION_USER.ENABLEDColumn.ColumnName];
                    }
                }

                if (row["ORG_STRUCTURE_KEY"] != DBNull.Value)
                {
                    WebReference.OrganizationStructure.ORG_STRUCTURERow orgRow = organizationStructures.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY((Decimal)row["ORG_STRUCTURE_KEY"]);
                    if (orgRow !=  null)
                    {
                        row["Work Location"] = orgRow["DESCRIPTION"];
                    }
                }

                if (row["RESOURCE_ROLE_KEY"] != DBNull.Value)
                {
                    WebReference.ResourceRole.RESOURCE_ROLERow roleRow = resourceRoles.RESOURCE_ROLE.FindByRESOURCE_ROLE_KEY((Decimal)row["RESOURCE_ROLE_KEY"]);
                    if (roleRow != null)
                    {
                        row["Role"] = roleRow["DESCRIPTION"];
                    }
                }
            }

            LogManager.GetCachedLogger(IMLoggers.Broadcast.DisplayName()).Debug("buildAvailableUsersTable function end.");
            // Environment.TickCount is in milliseconds, so the difference from start is the
            // elapsed time of the build.
            if (PerfLogger.IsInfoEnabled) PerfLogger.Info($"Broadcast buildAvailableUsersTable function end: {(Environment.TickCount - start)} (ms)");

            // we need to change the primary key
            availableUsers.PrimaryKey = new DataColumn[] { availableUsers.Columns["RESOURCE_ID_KEY"] };
            // only want active users.
            availableUsers.DefaultView.RowFilter = "Enabled = 'Y'";
            // The Enabled = 'Y' filter excludes both 'N' and DBNull rows. The result is a new
            // table holding six columns in display order.
            return availableUsers.DefaultView.ToTable(false, new string[] { "Name", "Role", "RESOURCE_ID", "Work Location" ,"PERSON_KEY" , "RESOURCE_ID_KEY" });
        }

        /// <summary>
        /// An empty array yields a blank 1×1 bitmap. Otherwise the width is the sum of all widths
        /// and the height is the tallest height. Each image is drawn at its own width but stretched
        /// to that full height. For example, 16×16 and 20×24 give a 36×24 result with the first
        /// image drawn at 16×24. The caller owns the returned bitmap, and the inputs are not
        /// disposed.
        /// </summary>
        public static Bitmap CombineBitmaps(Bitmap[] bitmaps)
        {
            if (bitmaps.Length == 0) return new Bitmap(1, 1);
            Int32 width = 0;
            Int32 height = 0;
            foreach (Bitmap bitmap in bitmaps)
            {
                width += bitmap.Width;
                if (height < bitmap.Height) height = bitmap.Height;
            }
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                Int32 pos = 0;
                foreach (Bitmap bitmap in bitmaps)
                {
                    g.DrawImage(bitmap, pos, 0, bitmap.Width, height);
                    pos += bitmap.Width;
                }
            }
            return result;
        }
    }
}
